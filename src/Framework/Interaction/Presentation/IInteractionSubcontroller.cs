using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Interaction.Logic;
using UnityEngine;

namespace ElleLia.VF.Interaction.Presentation
{
    /// <summary>The part of the interaction panel shown for the interactables of one interaction definition.</summary>
    public interface IInteractionSubcontroller
    {
        /// <summary>Index of the panel element (PanelElements) it fills.</summary>
        uint InteractionUIPanelIndex { get; }
        uint InteractionDefinitionID { get; }

        void Initialize(UiElement p_uiElement, ISceneContainer p_container);
        void Setup(IInteractableObjectManager p_interactable, RaycastHit p_raycastHit);
        void Disable();
    }
}
