/*
 * Drives one ingredient slot's visuals: which of three frame overlays shows, set through
 * CanvasGroup alpha, and whether the ingredient icon is visible. SetIngredient assigns or clears
 * the ingredient and records whether an item is present. Pointer enter and exit then swap the
 * empty frame for its highlighted version, but only while no item is held.
 */
using ElleLia.VF.Production.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.VF.Production
{
    internal class HerbalIngredientSlotRef : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Button _button;
        [SerializeField] private CanvasGroup _emptyFrame;
        [SerializeField] private CanvasGroup _emptySelectedFrame;
        [SerializeField] private CanvasGroup _selectedFrame;
        [SerializeField] private Image _icon;

        /// <summary>
        /// Mirrors whether Ingredient is non-null; while true, hover highlighting is suppressed.
        /// </summary>
        private bool _isItemSelected;
        public PotionIngredient Ingredient { get; private set; }

        public Button Button => _button;

        private void Awake()
        {
            // Every slot starts in the empty, unhovered state before any ingredient is set.
            SwitchFramesOnItemChange(false);
            _isItemSelected = false;
            _icon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Passing null clears the slot: the icon is hidden, the frames return to the empty state,
        /// and hover highlighting works again.
        /// </summary>
        public void SetIngredient(PotionIngredient p_ingredient)
        {
            Ingredient = p_ingredient;
            if (p_ingredient != null)
            {
                _icon.sprite = p_ingredient.Item.Data.Icon;
                _icon.gameObject.SetActive(true);
                SwitchFramesOnItemChange(true);
                _isItemSelected = true;
            }
            else
            {
                _icon.gameObject.SetActive(false);
                SwitchFramesOnItemChange(false);
                _isItemSelected = false;
            }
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
        /// With an ingredient present, the selected frame stays as SwitchFramesOnItemChange left
        /// it, so hovering changes nothing.
        /// </summary>
        private void ToggleSelection(bool p_flag)
        {
            if (_isItemSelected)
                return;

            _emptyFrame.alpha = p_flag ? 0 : 1;
            _emptySelectedFrame.alpha = p_flag ? 1 : 0;
        }

        /// <summary>
        /// The hover frame is hidden in both cases, so a slot that is filled or emptied while
        /// hovered loses its highlight until the pointer re-enters.
        /// </summary>
        private void SwitchFramesOnItemChange(bool p_isItemSelected)
        {
            _selectedFrame.alpha = p_isItemSelected ? 1 : 0;
            _emptyFrame.alpha = p_isItemSelected ? 0 : 1;
            _emptySelectedFrame.alpha = 0;
        }
    }
}
