/*
 * Interaction used with a sawhorse. It carries an assignable large resource manager and the
 * default action animation event, taken from the project's animation manager; if that manager is
 * absent, ActionEvent stays null.
 */
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.LargeResources.Data;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.VF.Items.Inventory.Data;
using ElleLia.VF.Movement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
	internal class SawhorseInteraction : Interaction.Logic.Interaction
	{
		public ILargeResourceObjectManager LargeResourceObjectManager { get; set; }
		public AnimationEventDefinitionSO ActionEvent { get; }

		public SawhorseInteraction(IInteractionObjectManager p_instigator, IInteractableObjectManager p_interactable) : base(p_instigator, p_interactable)
		{
			ActionEvent = p_instigator.Container.Scene.Project.GetElement<IAnimationProjectManager>()?.DefaultActionEvent;
		}
	}
}
