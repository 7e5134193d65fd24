/*
 * Small icon for one tanning product, showing the item's sprite and its amount as a plain number.
 */
using ElleLia.VF.Items.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    internal class TanningProductIcon : MonoBehaviour
    {
            #region FIELDS : SERIALIZED

            [SerializeField] private Image _icon;
            [SerializeField] private TextMeshProUGUI _text;

            internal void SetProduct(ItemReference p_product)
            {
                _icon.sprite = p_product.ItemScheme.Data.Icon;
                // The amount comes from GetAmount and is shown without any prefix or formatting.
                _text.SetText(p_product.GetAmount().ToString());
            }

            #endregion

    }
}
