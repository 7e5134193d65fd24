/*
 * Presents one potion production scheme in a list with its icon, localized product name and "x"
 * amount. A single frame serves both as the selection mark and as the hover highlight. Calling
 * SelectButton with the chosen element marks that element and clears the frame on any other.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Production.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.VF.Production
{
    internal class HerbalSchemeListElementRef : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image _selectionFrame;
        [SerializeField] private Image _disabledFrame;
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _amount;
        [SerializeField] private Button _button;

        /// <summary>
        /// True only for the element last passed to SelectButton; while set, hover events leave the
        /// frame alone.
        /// </summary>
        private bool _isSelected;

        public Button Button => _button;
        public Image DisabledFrame => _disabledFrame;

        public void SetItemScheme(PotionProductionSchemeSO p_scheme)
        {
            _selectionFrame.gameObject.SetActive(false);
            _disabledFrame.gameObject.SetActive(false);
            
            _icon.sprite = p_scheme.Product.Data.Icon;
            _name.SetText(p_scheme.Product.Data.LocalizedName.GetLocalizedString());
            _amount.SetText($"x{p_scheme.Amount}");
        }

        public void SelectButton(HerbalSchemeListElementRef p_selected)
        {
            _isSelected = p_selected == this;
            ToggleSelection(_isSelected, true);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ToggleSelection(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ToggleSelection(false);
        }

        /// <summary>
        /// Hover calls pass no force flag and are ignored while selected, so leaving a selected
        /// element keeps its frame. SelectButton forces the change either way.
        /// </summary>
        private void ToggleSelection(bool p_flag, bool p_isForce = false)
        {
            if (_isSelected && !p_isForce)
                return;
            _selectionFrame.gameObject.SetActive(p_flag);
        }
    }
}
