/*
 * Base for clickable workstation scheme entries. It holds the scheme, a selection overlay and a
 * button, and raises OnClicked on pointer clicks when the entry is enabled and its button is
 * interactable. It also sums the value of the scheme's needed materials.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Settlement.Data;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.VF.Production
{
    public class ProductionSchemeController : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] protected CanvasGroup _selection;
        [SerializeField] protected Button _button;
        
        public WorkStationItemSchemeSO Scheme { get; protected set; }
        public bool Enabled = true;

        public event Action OnClicked;
        public event Action OnDoubleClicked;

        public Button SchemeButton => _button;
        
        public int GetMaterialsValue()
        {
            var totalValue = 0;
            foreach (var material in Scheme.NeededMaterials)
            {
                if (material.ItemReference == null || material.ItemReference.ItemScheme == null)
                {
                    Debug.LogError($"Material Scheme in \"{Scheme.ElementName}\" is null");
                    continue;
                }
                // Each material adds amount times unit value: 3 of an item worth 5 plus 2 of one
                // worth 10 gives 35. Entries with a missing reference or scheme are logged and
                // skipped.
                totalValue += material.ItemReference.GetAmount() * material.ItemReference.ItemScheme.GetValue();
            }
            
            return totalValue;
        }

        public void SelectSlot()
        {
            // The highlight only changes while the button is interactable, so a disabled entry
            // keeps whatever alpha it already had.
            if (_button.interactable)
                _selection.alpha = 1;
        }

        public void DeselectSlot()
        {
            if (_button.interactable)
                _selection.alpha = 0;
        }

        public void OnPointerClick(PointerEventData p_eventData)
        {
            // The click is reported only when the public Enabled flag and the button's
            // interactability are both true.
            if (!Enabled || !_button.interactable)
                return;
            
            OnClicked?.Invoke();
        }
    }
}
