/*
 * Fills one row of an ingredient list with the item icon, a "needed (owned)" amount label and an
 * enabled or disabled look. For water items the label is rewritten as percentages of the item's
 * durability.
 */
using ElleLia.VF.Items.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production
{
    internal class HerbalItemListElementRef : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _disabledBackground;
        [SerializeField] private TextMeshProUGUI _amount;
        [SerializeField] private Button _button;

        public Button Button => _button;

        public void SetIngredient(ItemSchemeSO p_item, int p_amount, int p_inventoryAmount, bool p_isAvailable)
        {
            _icon.sprite = p_item.Data.Icon;
            _amount.SetText($"{p_amount} ({p_inventoryAmount})");
            _button.interactable = p_isAvailable;
            _disabledBackground.gameObject.SetActive(!p_isAvailable);

            if (p_item.IsWaterScheme())
            {
                var waterItem = (BufferSchemeSO) p_item;
                // Without a durability value the error is logged and the raw "amount (inventory)"
                // text set above stays in place.
                if (waterItem.BufferData.Durability == null)
                {
                    Debug.LogError("Water item should have durability!!");
                    return;
                }

                // Amounts become percent of one durability, rounded up. With durability 50, an
                // amount of 20 gives 40%, and 51 gives ceil(102) = 102%.
                var amountPercent = Mathf.CeilToInt(1f * p_amount / waterItem.BufferData.Durability.Value * 100);
                var inventoryAmountPercent =
                    Mathf.CeilToInt(1f * p_inventoryAmount / waterItem.BufferData.Durability.Value * 100);
                _amount.SetText($"{amountPercent}% ({inventoryAmountPercent}%)");
            }
        }
    }
}
