/*
 * Shows the details of one workstation item scheme: name, description, weight, value, icon, and
 * one row per needed material. Each row is filled with the item, the stock count returned by the
 * OnGetItemAmount delegate, and the per-unit amount. UpdateAmount then scales each row's desired
 * amount for a chosen quantity. OnGetItemAmount must be assigned before any Update, and the
 * parameterless Update needs an earlier call that supplied a scheme.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using ElleLia.Helpers;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Workbench.Presentation;
using ElleLia.VF.Settlement.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    internal partial class SmeltingPresentation
    {
        internal class Scheme
        {
            /// <summary>
            /// Called once per needed material, with an ID built from the item's element ID and
            /// zero.
            /// </summary>
            public IntDelegate<UlongID> OnGetItemAmount;

            private readonly ItemsDatabaseSO _itemsDatabase;
            private readonly UiElement _container;
            private readonly TextMeshProUGUI _name;
            private readonly TextMeshProUGUI _description;
            private readonly TextMeshProUGUI _weight;
            private readonly TextMeshProUGUI _value;
            private readonly Image _icon;

            private WorkStationItemSchemeSO _scheme;

            public Scheme(UiElement p_element, ItemsDatabaseSO p_itemsDatabase)
            {
                _container = p_element;
                _itemsDatabase = p_itemsDatabase;
                _name = _container.GetReference<TextMeshProUGUI>("Item_Name");
                _description = _container.GetReference<TextMeshProUGUI>("Item_Description");
                _weight = _container.GetReference<TextMeshProUGUI>("Item_Weight");
                _value = _container.GetReference<TextMeshProUGUI>("Item_Value");
                _icon = _container.GetReference<Image>("Item_Icon");
            }

            public void Update()
            {
                Update(_scheme);
            }

            public void Update(WorkStationItemSchemeSO p_scheme)
            {
                _scheme = p_scheme;
                _name.text = _scheme.ItemScheme.Data.Name;
                _description.text = _scheme.ItemScheme.Data.Description;
                _weight.text = $"{_scheme.ItemScheme.Data.Weight}";
                float value = p_scheme.ItemScheme.GetValue();
                _value.text = $"{value}";
                _icon.sprite = _scheme.ItemScheme.Data.Icon;

                UpdateRequirements();
            }

            private void UpdateRequirements()
            {
                // Rows are rebuilt from scratch so a previous scheme's materials do not stay on
                // screen.
                _container.DestroyAllRuntimeElements();
                foreach (InspectorItem inspector in _scheme.NeededMaterials)
                {
                    WorkbenchRightRequirement requirement = _container.AddRuntimeElement().GetComponent<WorkbenchRightRequirement>();
                    UlongID id = new UlongID(inspector.ItemReference.ItemScheme.ElementID.Value, 0u);
                    int amount = inspector.ItemReference.GetAmount();
                    requirement.ChangeData(inspector.ItemReference.ItemScheme, OnGetItemAmount(id), amount);
                }
            }

            internal void UpdateAmount(int p_amount)
            {
                // Rows are matched to NeededMaterials by position, which relies on
                // UpdateRequirements having created them in the same order.
                int i = 0;
                foreach (RectTransform element in _container.RuntimeElements)
                {
                    WorkbenchRightRequirement controller = element.GetComponent<WorkbenchRightRequirement>();
                    InspectorItem inspector = _scheme.NeededMaterials[i++];
                    // The quantity is floored at 1. For example, a material amount of 2 with
                    // p_amount 3 gives 6, while p_amount 0 or below gives 2.
                    controller.DesireAmount = inspector.ItemReference.GetAmount() * Mathf.Max(p_amount, 1);
                }
            }
        }
    }
}
