/*
 * Drives the interaction prompt for a sawhorse, shown in a fixed UI panel for a fixed interaction
 * definition. Initialize must run first: it loads the definition, caches the panel widgets and
 * takes the definition's first three inputs as the positive, negative and hold controllers. Setup
 * fills the header, action texts and key labels, shows both input groups, and links the hold
 * controller's progress to the negative fill image. Disable removes only that link.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Interaction.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public class SawhorseUISubcontroller : IInteractionSubcontroller
    {
        private IInteractionSceneManager _interactionSceneManager;
        private InteractionDefinitionSO _interactionDefinition;
        private HoldInputController _holdNegativeInputController;
        private InputController _positiveInputController;
        private InputController _negativeInputController;

        #region UI-Elements

        private TextMeshProUGUI _header;

        private LayoutGroup _positiveGroup;
        private TextMeshProUGUI _positiveLabel;
        private Image _positiveFill;
        private TextMeshProUGUI _positiveText;

        private CanvasGroup _negativeCanvasGroup;
        private LayoutGroup _negativeGroup;
        private TextMeshProUGUI _negativeLabel;
        private TextMeshProUGUI _negativeText;
        private TextMeshProUGUI _negativeDisabledText;
        private Image _negativeFill;
        private Image _fillImage;

        #endregion

        /// <summary>
        /// Fixed panel index this subcontroller's UI is shown in.
        /// </summary>
        public uint InteractionUIPanelIndex => 5;

        /// <summary>
        /// ID used to find this interaction's definition in the interactions database.
        /// </summary>
        public uint InteractionDefinitionID => 0x70015;

        public void Initialize(UiElement p_uiElement, ISceneContainer p_container) {
            // The definition is looked up by InteractionDefinitionID, so that ID must exist in the
            // project's interactions database.
            InteractionsDatabaseSO interactionsDatabase = p_container.Project.Databases.GetElement<InteractionsDatabaseSO>();
            _interactionDefinition = interactionsDatabase.GetElementByID(InteractionDefinitionID);

            _header = p_uiElement.GetReference<TextMeshProUGUI>("Header");

            _positiveGroup = p_uiElement.GetReference<LayoutGroup>("Positive_Input_Group");
            _positiveLabel = p_uiElement.GetReference<TextMeshProUGUI>("Positive_Label");
            _positiveText = p_uiElement.GetReference<TextMeshProUGUI>("Positive_Text");
            _positiveFill = p_uiElement.GetReference<Image>("Positive_Fill");

            _negativeGroup = p_uiElement.GetReference<LayoutGroup>("Negative_Input_Group");
            _negativeLabel = p_uiElement.GetReference<TextMeshProUGUI>("Negative_Label");
            _negativeText = p_uiElement.GetReference<TextMeshProUGUI>("Negative_Text");
            _negativeFill = p_uiElement.GetReference<Image>("Negative_Fill");
            _negativeDisabledText = p_uiElement.GetReference<TextMeshProUGUI>("Negative_Disabled_Text");
            _negativeCanvasGroup = p_uiElement.GetReference<CanvasGroup>("Negative_Canvas_Group");

            // The disabled variant of the negative text starts hidden.
            p_uiElement.GetReference<TextMeshProUGUI>("Negative_Disabled_Text").gameObject.SetActive(false);

            _interactionSceneManager = p_container.GetElement<IInteractionSceneManager>();
            // Input order matters: index 0 is the positive action, index 1 the negative action,
            // and index 2 the hold that tracks negative progress.
            _positiveInputController = _interactionSceneManager.GetInputController(_interactionDefinition.Inputs[0]);
            _negativeInputController = _interactionSceneManager.GetInputController(_interactionDefinition.Inputs[1]);
            // The cast throws InvalidCastException if the third input's controller is not a
            // HoldInputController.
            _holdNegativeInputController = (HoldInputController) _interactionSceneManager.GetInputController(_interactionDefinition.Inputs[2]);
        }

        public void Setup(IInteractableObjectManager p_interactable, RaycastHit p_raycastHit) {
            _header.text = p_interactable.InteractableName;
            _positiveText.text = _interactionDefinition.GetInteractionText(0);
            // Key labels come from the action's bindings, without interaction details in the text.
            _positiveLabel.text = _positiveInputController.Action.GetBindingDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions);
            _negativeText.text = _interactionDefinition.GetInteractionText(1);
            _negativeLabel.text = _negativeInputController.Action.GetBindingDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions);

            // Each Setup restores the negative action to its enabled look: normal text shown,
            // disabled text hidden, full opacity.
            _negativeText.gameObject.SetActive(true);
            _negativeDisabledText.gameObject.SetActive(false);
            _negativeCanvasGroup.alpha = 1;

            _positiveGroup.gameObject.SetActive(true);
            _negativeGroup.gameObject.SetActive(true);

            // Removing before adding keeps one handler even when Setup runs many times; removing a
            // handler that is not attached does nothing.
            _holdNegativeInputController.OnHoldProgress -= UpdateHoldProgress;
            _holdNegativeInputController.OnHoldProgress += UpdateHoldProgress;
            // The fill is set to the current hold progress at once, so a hold already under way
            // shows right away.
            _negativeFill.fillAmount = _holdNegativeInputController.CurrentHoldProgress;
        }

        /// <summary>
        /// Only stops fill updates; the panel widgets are left as they are.
        /// </summary>
        public void Disable() {
            _holdNegativeInputController.OnHoldProgress -= UpdateHoldProgress;
        }

        /// <summary>
        /// Receives hold progress from the hold controller and writes it directly as the image's
        /// fill amount.
        /// </summary>
        private void UpdateHoldProgress(float p_progress) {
            _negativeFill.fillAmount = p_progress;
        }
    }
}
