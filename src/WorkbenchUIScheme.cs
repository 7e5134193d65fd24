/*
 * Workbench list entry that fills its icon, name, weight and value labels from a workstation
 * scheme. It hides itself when the scheme's category is outside the current tab, and checks
 * whether the scheme can be crafted. Inventory counts come from the OnGetAmount event. Amounts
 * already reserved elsewhere are passed in, keyed by item hex ID.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Helpers;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Presentation;
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ElleLia.VF.Production
{
    public class WorkbenchUIScheme : ProductionSchemeController {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private TextMeshProUGUI _weight;
        [SerializeField] private TextMeshProUGUI _value;

        #region Events

        public event IntDelegate<ItemSchemeSO> OnGetAmount;
        public event Action<WorkbenchUIScheme> OnMouseOver;

        #endregion

        public void NotifyOnMouseOver() => OnMouseOver?.Invoke(this);

        internal void UpdateValues(WorkStationItemSchemeSO p_scheme) {
            Scheme = p_scheme;

            _icon.sprite = p_scheme.ItemScheme.Data.Icon;
            // The amount suffix appears only above one: amount 1 gives "Name", amount 3 gives
            // "Name (3)".
            _label.text = p_scheme.ItemScheme.Data.LocalizedName.GetLocalizedString() + (p_scheme.Amount > 1 ? $" ({p_scheme.Amount})" : "");
            _weight.text = p_scheme.ItemScheme.Data.Weight.ToString();
            _value.text = p_scheme.ItemScheme.Data.BaseValue.ToString();
        }
        
        internal void UpdateVisibility(ItemTab p_currentItemTab) {
            // Hidden when no scheme is set yet, or when the tab is not "All" and its categories
            // lack the item's category.
            if (Scheme == null || (!p_currentItemTab.All && !p_currentItemTab.Categories.Contains(this.Scheme.ItemScheme.Data.Category))) {
                this.transform.gameObject.SetActive(false);
            } else {
                this.transform.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns true for a scheme with no materials, and does not add this scheme's own needs to
        /// the reservations.
        /// </summary>
        internal bool CanBeCrafted(Dictionary<string, int> p_alreadyReservedMaterials)
        {
            var canBeCrafted = true;
            foreach (var material in this.Scheme.NeededMaterials) 
            {
                var requiredAmount = material.ItemReference.GetAmount();
                // OnGetAmount is invoked directly, so it must have a subscriber or this line
                // throws.
                var playerInventoryAmount = OnGetAmount(material.ItemReference.ItemScheme);

                var reservedAmount = p_alreadyReservedMaterials.ContainsKey(material.ItemReference.ItemScheme.HexID) ?
                    p_alreadyReservedMaterials[material.ItemReference.ItemScheme.HexID] : 0;

                // Available stock is inventory minus reserved: with 5 owned, 3 reserved and 3
                // required, 2 < 3 fails, and the loop stops at the first short material.
                if (playerInventoryAmount - reservedAmount < requiredAmount)
                {
                    canBeCrafted = false;
                    break;
                }
            }

            return canBeCrafted;
        }
    }
}
