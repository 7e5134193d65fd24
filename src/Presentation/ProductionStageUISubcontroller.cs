/*
 * Fills the interaction prompt for production work stations. Initialize resolves the interaction
 * definition, the interaction scene manager and three text fields, and Setup then writes the
 * object's name, the input binding string and the station config's interaction text. Initialize
 * must run before Setup, because Setup uses every reference it caches.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Interaction.Presentation;
using ElleLia.VF.Production.CharcoalKiln.Data;
using ElleLia.VF.Settlement.Logic;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    public class ProductionStageUISubcontroller : IInteractionSubcontroller
    {
        #region VARIABLES

        private IInteractionSceneManager _interactionSceneManager;
        private InteractionDefinitionSO _interactionDefinition;
        
        private TextMeshProUGUI _labelText;
        private TextMeshProUGUI _inputText;
        private TextMeshProUGUI _actionText;

        #endregion VARIABLES
        
        
        #region PROPERTIES
        
        public uint InteractionUIPanelIndex => 0;
        /// <summary>
        /// Fixed ID that Initialize uses to look up the definition whose input binding is shown.
        /// </summary>
        public uint InteractionDefinitionID => 458768;

        #endregion PROPERTIES

        
        #region METHODS
        public void Initialize(UiElement p_uiElement, ISceneContainer p_container)
        {
            var interactionsDatabase = p_container.Project.Databases.GetElement<InteractionsDatabaseSO>();

            _interactionDefinition = interactionsDatabase.GetElementByID(InteractionDefinitionID);

            _interactionSceneManager = p_container.GetElement<IInteractionSceneManager>();

            // The text fields are looked up on the UI element by these names.
            _labelText = p_uiElement.GetReference<TextMeshProUGUI>("Object Name");
            _inputText = p_uiElement.GetReference<TextMeshProUGUI>("Input Text");
            _actionText = p_uiElement.GetReference<TextMeshProUGUI>("Action Text");
        }

        public void Setup(IInteractableObjectManager p_interactable, RaycastHit p_raycastHit)
        {
            // Interactables that are not work station stage managers are ignored, and the texts
            // keep whatever the previous call wrote.
            if (p_interactable is not IWorkStationStageManager wsManager)
                return;

            _labelText.text = p_interactable.InteractableName;
            // Shows the binding of the definition's input as a string rather than a fixed key
            // name.
            _inputText.text = _interactionSceneManager.GetInputBindingString(_interactionDefinition.Input);
            _actionText.text = wsManager.Config.InteractionText;
        }

        /// <summary>
        /// Has no effect; nothing set up here needs undoing.
        /// </summary>
        public void Disable()
        {
            
        }

        #endregion METHODS
    }
}
