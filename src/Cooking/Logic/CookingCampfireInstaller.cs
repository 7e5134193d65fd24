/*
 * Constructs a CookingCampfireObjectManager for this container from the serialized process-stage
 * definition and campfire data when Install is called.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Production.Cooking.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
	public sealed class CookingCampfireInstaller : ObjectContainerInstaller
	{
		[SerializeField] private CookingProcessStageDefinition _definition;
		[SerializeField] private CookingCampfireData _data;

		public override void Install()
		{
			new CookingCampfireObjectManager(Container, _definition, _data);
		}
	}
}
