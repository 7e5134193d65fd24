/*
 * Interaction type that ForgeStageBarManager creates for a bar slot. It adds nothing to the base
 * Interaction and only gives slot interactions their own class.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Interaction.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Forge.Logic
{
    public class ForgeStageBarInteraction : Interaction.Logic.Interaction
    {
        public ForgeStageBarInteraction(IInteractionObjectManager p_instigator, IInteractableObjectManager p_interactable) : base(p_instigator, p_interactable)
        {
        }
    }
}
