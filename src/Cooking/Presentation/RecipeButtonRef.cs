/*
 * Holds references for one recipe button and drives its hover highlight, which is shown only while
 * the pointer is over an interactable button.
 */
using ElleLia.VF.Production.Cooking.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
    internal class RecipeButtonRef : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        

        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _itemIcon;
        [SerializeField]
        private CanvasGroup _selectionGroupRef;
        [SerializeField]
        private CanvasGroup _highlightGroupRef;
        [SerializeField]
        private CanvasGroup _disabledGroupRef;


        public TextMeshProUGUI Text { get { return _text; } }
        public Button Button { get { return _button; } }
        public CanvasGroup SelectionGroupRef { get { return _selectionGroupRef; } }
        public CanvasGroup DisabledGroupRef { get { return _disabledGroupRef; } }
        public Image ItemIcon { get { return _itemIcon; } }

        /// <summary>
        /// These three fields are not read anywhere in this class.
        /// </summary>
        public bool IsDisabled;
        public int OriginalIndex;
        public CookingRecipeSO CurrentRecipe;

        private void Start()
        {
            // Starts hidden so no button appears highlighted before the pointer first enters it.
            _highlightGroupRef.alpha = 0;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_button.interactable)
                return;
            _highlightGroupRef.alpha = 1;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Hiding happens unconditionally, so a highlight shown before the button became
            // non-interactable still clears on exit.
            _highlightGroupRef.alpha = 0;
        }
    }
}
