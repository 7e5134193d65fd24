/*
 * Drives the interaction prompt shown while looking at a forge bar. Initialize resolves the
 * interaction definition, the scene manager and three text fields once. Setup binds to the bar
 * manager under the cursor and refreshes the texts whenever it raises OnInteractableUpdate, and
 * Disable drops that subscription. A ForgeRadialMenu is also created for the player and kept only
 * in a field here.
 */
namespace ElleLia.VF.Production.Presentation
{
    using Core.Architecture.Data;
    using Core.UI.Data;
    using Forge.Logic;
    using Interaction.Data;
    using Interaction.Logic;
    using Interaction.Presentation;
    using Items.Data;
    using TMPro;
    using UnityEngine;

    public class ForgeBarUISubcontroller : IInteractionSubcontroller
    {
        private IInteractionSceneManager _interactionSceneManager;
        private IForgeStageBarManager _barManager;
        private InteractionDefinitionSO _interactionDefinition;
        private TextMeshProUGUI _labelText;
        private TextMeshProUGUI _inputText;
        private TextMeshProUGUI _actionText;
        private ForgeRadialMenu _radialMenu;

        public uint InteractionUIPanelIndex => 0;

        /// <summary>
        /// Fixed ID that Initialize uses to look up this subcontroller's interaction definition in
        /// the interactions database.
        /// </summary>
        public uint InteractionDefinitionID => 458769;

        public void Initialize(UiElement p_uiElement, ISceneContainer p_container)
        {
            var t_interactionsDatabaseSO = p_container.Project.Databases.GetElement<InteractionsDatabaseSO>(true);
            _interactionDefinition = t_interactionsDatabaseSO.GetElementByID(InteractionDefinitionID, true);
            _interactionSceneManager = p_container.GetElement<IInteractionSceneManager>(true);
            _labelText = p_uiElement.GetReference<TextMeshProUGUI>("Object Name");
            _inputText = p_uiElement.GetReference<TextMeshProUGUI>("Input Text");
            _actionText = p_uiElement.GetReference<TextMeshProUGUI>("Action Text");
            _radialMenu = new ForgeRadialMenu(p_container.Project.Player);
        }

        /// <summary>
        /// Ignores interactables that are not forge bar managers. Removing the handler before
        /// adding it keeps a single subscription when Setup runs repeatedly for the same bar.
        /// </summary>
        public void Setup(IInteractableObjectManager p_interactable, RaycastHit p_raycastHit)
        {
            if (p_interactable is not IForgeStageBarManager t_barManager)
            {
                return;
            }

            _barManager = t_barManager;
            UpdateHandler();
            _barManager.OnInteractableUpdate -= UpdateHandler;
            _barManager.OnInteractableUpdate += UpdateHandler;
        }

        public void Disable()
        {
            _barManager.OnInteractableUpdate -= UpdateHandler;
        }

        private void UpdateHandler()
        {
            if (_barManager.Bar == null)
            {
                Debug.LogError("Ingot: Bar is somehow null ;-;");
                return;
            }
            
            // Heat is a fraction shown as a floored percentage, e.g. 0.456 becomes "45%".
            _labelText.text = $"{_barManager.Bar.Name} ({Mathf.Floor(_barManager.Bar.Heat * 100)}%)";
            _inputText.text = _interactionSceneManager.GetInputBindingString(_interactionDefinition.Input);
            _actionText.text = _interactionDefinition.GetInteractionText(0);
        }
    }
}
