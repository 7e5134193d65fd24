/*
 * Summary row for one scheme. It shows the product's icon and localized name and fills its
 * material slots from the scheme's needed materials, asking a supplied function for each
 * material's available amount.
 */
namespace ElleLia.VF.Production.Workbench.Presentation
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    using Settlement.Data;
    using Items.Data;
    using UI.Logic;
    using Production.Presentation;
    
    public class WorkbenchUiSummaryScheme : SmeltingUiSummaryScheme
    {
        public void AddAmount()
        {
            // Appends the amount only when it is above one: an amount of 3 adds " (3)", and an
            // amount of 1 adds nothing.
            _name.text += _scheme.Amount > 1 ? $" ({_scheme.Amount})" : "";
        }

        internal void UpdateValues(WorkStationItemSchemeSO p_scheme, Func<ItemSchemeSO, int> p_checkAmount)
        {
            _scheme = p_scheme;

            _icon.sprite = p_scheme.ItemScheme.Data.Icon;
            _localizeStringEvent.StringReference = _scheme.ItemScheme.Data.LocalizedName;

            UpdateMaterials(p_scheme.NeededMaterials, p_checkAmount);
        }

        private void UpdateMaterials(InspectorItem[] p_materials, Func<ItemSchemeSO, int> p_checkAmount)
        {
            // Slots beyond the scheme's material count are hidden, so a scheme with two materials
            // and four slots shows two.
            for (int i = 0; i < _materials.Length; i++)
            {
                if (i >= p_materials.Length)
                {
                    _materials[i].gameObject.SetActive(false);
                    continue;
                }
                ItemSchemeSO scheme = p_materials[i].ItemReference.ItemScheme;

                Sprite icon = scheme.Data.Icon;

                int currentAmount = p_checkAmount(scheme);
                int needed = p_materials[i].ItemReference.GetAmount();

                (_materials[i] as WorkbenchUiSummarySchemeMaterial).UpdateValues(icon, currentAmount, needed);
                _materials[i].gameObject.SetActive(true);
            }

            // Rebuilds the slots' parent layout at once so the row's size reflects the slots just
            // shown or hidden. It reads the first slot, so at least one slot must exist.
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)_materials[0].transform.parent);
        }
    }
}
