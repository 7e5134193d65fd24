/*
 * Fills and refreshes the interaction panel of a charcoal kiln. Initialize runs first and resolves
 * named UI references once, and Setup then binds to a CharcoalKilnStageManager and subscribes to
 * its slot changes. RefreshData is the one redraw path, and it runs on Setup, on every
 * OnSlotsChanged event and whenever the localized slot-usage string updates. It dims or enables
 * the put and take rows, shows the amount ready to take, writes the slot-usage text and rebuilds
 * the layout. Disable unsubscribes from the manager, so it needs a prior successful Setup.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Interaction.Presentation;
using ElleLia.VF.Production.CharcoalKiln.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.UI.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace ElleLia.VF.Production.CharcoalKiln.Presentation
{
    public class CharcoalKilnUiSubcontroller : IInteractionSubcontroller
    {
        public uint InteractionUIPanelIndex => 10u;
        public uint InteractionDefinitionID => 458776u;
        
        private RectTransform _rootTransform;
        
        private GameObject _putInteractionContent;
        private GameObject _takeInteractionContent;
        private CanvasGroup _takeCanvasGroup;
        private LocalizedString _slotsUsageFormat;
        private TextMeshProUGUI _slotsUsage;
        
        private GameObject _isFullRequirement;
        private CanvasGroup _outputContent;
        private TextMeshProUGUI _outputAmount;
        private Image _outputItemIcon;
        
        private CharcoalKilnStageManager _cachedManager;
        
        public void Initialize(UiElement p_uiElement, ISceneContainer p_container)
        {
            _rootTransform = p_uiElement.Transform;
            
            _putInteractionContent = p_uiElement.GetReference<HorizontalLayoutGroup>("Put_Interaction_Content").gameObject;
            _takeInteractionContent = p_uiElement.GetReference<HorizontalLayoutGroup>("Take_Interaction_Content").gameObject;
            // The take row must carry a CanvasGroup, because SetAvailability fades rows through
            // that component.
            _takeCanvasGroup = _takeInteractionContent.GetComponent<CanvasGroup>();

            _slotsUsage = p_uiElement.GetReference<TextMeshProUGUI>("Slots_Usage_Text");
            var localizeString = _slotsUsage.GetComponent<LocalizeStringEvent>();
            // Re-running RefreshData on every localized-string update keeps the formatted slot
            // text in step with the current locale. Without it, the raw localized pattern would
            // replace the numbers.
            localizeString.OnUpdateString.AddListener((_)  =>  { RefreshData();});

            // The format pattern is expected to hold three placeholders: a colour name, the
            // working-slot count and the total slot count.
            _slotsUsageFormat = localizeString.StringReference;

            _outputContent = p_uiElement.GetReference<CanvasGroup>("Output_Content");
            _outputAmount = p_uiElement.GetReference<TextMeshProUGUI>("Output_Amount_Text");
            _outputItemIcon = p_uiElement.GetReference<Image>("Output_Icon");
        }

        /// <summary>
        /// Interactables of any other type return early and leave any previously cached manager in
        /// place.
        /// </summary>
        public void Setup(IInteractableObjectManager p_interactable, RaycastHit p_raycastHit)
        {
            if (p_interactable is not CharcoalKilnStageManager stageManager)
            {
                return;
            }

            _cachedManager = stageManager;
            // Removing before adding keeps exactly one subscription when Setup is called again for
            // the same manager.
            _cachedManager.OnSlotsChanged -= RefreshData;
            _cachedManager.OnSlotsChanged += RefreshData;
            
            RefreshData();
        }

        /// <summary>
        /// Requires that Setup has cached a manager, because _cachedManager is used here without a
        /// null check.
        /// </summary>
        public void Disable()
        {
            _cachedManager.OnSlotsChanged -= RefreshData;
        }

        /// <summary>
        /// Example: with 2 of 4 slots working, an addable resource and 3 items ready, the take row
        /// and output show "3", and the text is formatted with "white", 2 and 4.
        /// </summary>
        private void RefreshData()
        {
            if (_cachedManager == null)
            {
                return;
            }

            var product = _cachedManager.GetItemsToAdd();
            SetAvailability(_takeInteractionContent, product.Amount > 0);
            
            // The output is hidden first and shown only when something can be taken, so an empty
            // kiln shows no stale icon or amount.
            _outputContent.alpha = 0;
            if (product.Amount > 0)
            {
                _outputContent.alpha = 1;
                _outputAmount.text = product.Amount.ToString();
                _outputItemIcon.sprite = product.Item.Data.Icon;
            }
            
            // The put row is re-enabled before the check below, so it greys out only while
            // CanAddResource is false.
            SetAvailability(_putInteractionContent, true);
            _slotsUsage.SetText(string.Format(_slotsUsageFormat.GetLocalizedString(), _cachedManager.CanAddResource ? "white" : "grey", _cachedManager.GetWorkingSlotsCount(), _cachedManager.SlotsCount));

            if (!_cachedManager.CanAddResource)
            {
                SetAvailability(_putInteractionContent, false);
            }
            
            // Forces the layout groups to resize now that the text and visibility have changed.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rootTransform);
        }
        
        /// <summary>
        /// Text that has a style sheet switches between the "Normal" and "Disabled" styles, and the
        /// whole row fades to 25% when it is unavailable. The content needs a CanvasGroup.
        /// </summary>
        private void SetAvailability(GameObject p_content, bool p_isAvailable)
        {
            var textComponents = p_content.GetComponentsInChildren<TextMeshProUGUI>();
            foreach (var textComponent in textComponents)
            {
                if (textComponent.styleSheet != null)
                {
                    textComponent.textStyle = p_isAvailable ? textComponent.styleSheet.GetStyle("Normal") : textComponent.styleSheet.GetStyle("Disabled");
                }
                
            }

            p_content.GetComponent<CanvasGroup>().alpha = p_isAvailable ? 1 : 0.25f;
        }
    }
}
