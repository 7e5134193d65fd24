/*
 * Constructs a CookingStageManager for this container from the serialized stage data and cooking
 * definition when Install is called. The installer keeps no reference to it.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
	internal class CookingStageInstaller : ObjectContainerInstaller
	{
		[SerializeField]
		private WorkStationStageData _data;
		[SerializeField]
		private CookingStageDefinition _definition;

		public override void Install()
		{
			new CookingStageManager(Container, _definition, _data);
		}
	}
}
