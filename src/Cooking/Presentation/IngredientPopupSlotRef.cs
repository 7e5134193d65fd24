/*
 * Fills one ingredient entry of the ingredient popup by switching between a disabled frame and an
 * available frame, each with its own icon and amount text. The caller decides whether the
 * ingredient is available and passes the amount on hand. Ordinary items are written as the needed
 * count followed by that amount. Water items are written as the needed share of the water item's
 * durability, in percent.
 */
using ElleLia.VF.Production.Cooking.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
    internal class IngredientPopupSlotRef : MonoBehaviour
    {
        

        [SerializeField]
        private Image _disableFrame;
        [SerializeField]
        private Image _disabledItemIcon;
        [SerializeField]
        private TextMeshProUGUI _disabledAmount;
        [SerializeField]
        private Image _availableFrame;
        [SerializeField]
        private Image _availableItemIcon;
        [SerializeField]
        private TextMeshProUGUI _availableAmount;
        [SerializeField]
        private Button _button;

        public Button Button { get { return _button; } }


        /// <summary>
        /// Both branches build the same text; only the target frame and widgets differ. Example: a
        /// count of 2 with 5 on hand reads "2(5)".
        /// </summary>
        public void SetIngredient(CookingRecipeSO.InterchangeableIngredient p_ingredient,
            bool p_isAvailable, float p_availableAmount)
        {
            if (!p_isAvailable)
            {
                _disableFrame.gameObject.SetActive(true);
                _availableFrame.gameObject.SetActive(false);
                _disabledItemIcon.sprite = p_ingredient.Item.Data.Icon;
                if (!p_ingredient.Item.IsWaterScheme())
                    _disabledAmount.text = $"{p_ingredient.Count}({p_availableAmount})";
                else
                {
                    // Water items are cast to BufferSchemeSO to reach their durability; the cast
                    // throws if the item is of another type.
                    var bufferScheme = (Items.Data.BufferSchemeSO)p_ingredient.Item;
                    // If durability is missing, an error is logged and the maximum falls back to
                    // 1, so text is still produced.
                    var max = 1f;
                    if (bufferScheme.BufferData.Durability.HasValue)
                    {
                        max = bufferScheme.BufferData.Durability.Value;
                    }
                    else
                    {
                        Debug.LogError("Water item durability is null!!");
                    }

                    // Example: a count of 250 with durability 1000 gives 100 * 250 / 1000 = 25,
                    // shown as "25%"; the float divisor keeps the quotient fractional until
                    // RoundToInt.
                    _disabledAmount.text = $"{Mathf.RoundToInt(100 * p_ingredient.Count / max)}%";
                }
            }
            else
            {
                _disableFrame.gameObject.SetActive(false);
                _availableFrame.gameObject.SetActive(true);
                _availableItemIcon.sprite = p_ingredient.Item.Data.Icon;
                if (!p_ingredient.Item.IsWaterScheme())
                    _availableAmount.text = $"{p_ingredient.Count}({p_availableAmount})";
                else
                {
                    var bufferScheme = (Items.Data.BufferSchemeSO)p_ingredient.Item;
                    var max = 1f;
                    if (bufferScheme.BufferData.Durability.HasValue)
                    {
                        max = bufferScheme.BufferData.Durability.Value;
                    }
                    else
                    {
                        Debug.LogError("Water item durability is null!!");
                    }
                    _availableAmount.text = $"{Mathf.RoundToInt(100 * p_ingredient.Count / max)}%";
                }
            }
        }
    }
}
