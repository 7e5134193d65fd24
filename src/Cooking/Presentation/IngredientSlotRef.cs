/*
 * Draws one ingredient slot of the cooking panel in one of four exclusive looks: disabled, empty,
 * empty and hovered, or filled with an ingredient's icon and amount. Each setter switches every
 * frame on or off explicitly, so whichever setter ran last fully decides the look. Pointer enter
 * and exit only swap between the empty and hovered looks. The current look is not stored in a
 * field; it is read back from which frames are active.
 */
using ElleLia.VF.Production.Cooking.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
    internal class IngredientSlotRef : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {  
        

        [SerializeField]
        private Image _disableFrame;
        [SerializeField]
        private Image _emptySlotFrame;
        [SerializeField]
        private Image _selectedSlotFrame;
        [SerializeField]
        private Image _itemFrame;
        [SerializeField]
        private Image _itemIcon;
        [SerializeField]
        private TextMeshProUGUI _amountText;
        [SerializeField]
        private Button _button;

        public Button Button { get { return _button; } }

        /// <summary>
        /// Hover has no effect on disabled or filled slots, because either of those frames being
        /// active blocks the change.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // activeInHierarchy is also false when a parent is inactive, so this test follows what
            // is actually shown, not only the frames' own flags.
            if(!_disableFrame.gameObject.activeInHierarchy &&
                !_itemFrame.gameObject.activeInHierarchy)
            {
                SetEnabledSelected();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_disableFrame.gameObject.activeInHierarchy &&
                !_itemFrame.gameObject.activeInHierarchy)
            {
                SetEnabled();
            }
        }

        public void SetDisabled()
        {
            _disableFrame.gameObject.SetActive(true);
            _emptySlotFrame.gameObject.SetActive(false);
            _selectedSlotFrame.gameObject.SetActive(false);
            _itemFrame.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(false);
            _amountText.gameObject.SetActive(false);
        }

        /// <summary>
        /// An empty, selectable slot with no item; the hovered variant differs only in which frame
        /// is shown.
        /// </summary>
        public void SetEnabled()
        {
            _disableFrame.gameObject.SetActive(false);
            _emptySlotFrame.gameObject.SetActive(true);
            _selectedSlotFrame.gameObject.SetActive(false);
            _itemFrame.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(false);
            _amountText.gameObject.SetActive(false);
        }

        public void SetEnabledSelected()
        {
            _disableFrame.gameObject.SetActive(false);
            _emptySlotFrame.gameObject.SetActive(false);
            _selectedSlotFrame.gameObject.SetActive(true);
            _itemFrame.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(false);
            _amountText.gameObject.SetActive(false);
        }

        public void SetIngredient(CookingRecipeSO.InterchangeableIngredient p_ingredient)
        {
            _disableFrame.gameObject.SetActive(false);
            _emptySlotFrame.gameObject.SetActive(false);
            _selectedSlotFrame.gameObject.SetActive(false);
            _itemFrame.gameObject.SetActive(true);
            _itemIcon.gameObject.SetActive(true);
            _amountText.gameObject.SetActive(true);

            _itemIcon.sprite = p_ingredient.Item.Data.Icon;
            if (p_ingredient.Item.IsWaterScheme())
            {
                var bufferScheme = (Items.Data.BufferSchemeSO)p_ingredient.Item;
                // The percentage is not rounded here: a count of 250 with durability 1000 writes
                // "25%", while 1 with durability 3 writes the full fractional quotient.
                _amountText.SetText($"{100 * p_ingredient.Count / bufferScheme.BufferData.Durability.Value}%", true);
            }
            else
                _amountText.SetText($"{p_ingredient.Count}", true);
        }
    }
}
