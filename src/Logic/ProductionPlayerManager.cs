/*
 * A production manager for the player that adds an interaction rule. While pliers are in hand,
 * interacting is allowed only when an interactable is selected.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Helpers;
using ElleLia.VF.Interaction.Logic;

namespace ElleLia.VF.Production.Logic
{
    public class ProductionPlayerManager : ProductionObjectManager
    {
        private IInteractionPlayerManager _interactionPlayerManager;
        
        public ProductionPlayerManager(IObjectContainer p_container) : base(p_container)
        {
        }

        public override void InitializeElement()
        {
            // The base call comes first, so the equipment and inventory managers are resolved and
            // subscribed before the interaction hook is added.
            base.InitializeElement();
            
            _interactionPlayerManager = Container.GetElement<IInteractionPlayerManager>(true);
            _interactionPlayerManager.CanInteract  += CanInteractHandler;
        }

        public override void DisposeElement()
        {
            base.DisposeElement();
            _interactionPlayerManager.CanInteract -= CanInteractHandler;
        }

        private bool CanInteractHandler()
        {
            // Without pliers nothing is restricted. This call also refreshes the cached pliers.
            if (!IsPliersEquipped())
                return true;
            
            if(_interactionPlayerManager.SelectedInteractable == null)
                return false;

            return true;
        }
    }
}
