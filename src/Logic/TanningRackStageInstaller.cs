/*
 * Creates a TanningRackStageManager from the inspector-assigned config, stage data, pickable spawn
 * area and knife object when installed.
 */
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;

using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class TanningRackStageInstaller : WorkStationStageInstaller
	{
		[SerializeField]
		private TanningRackStageConfigSO _config;
		[SerializeField]
        private BoxCollider _pickableSpawnArea;
		[SerializeField]
		private GameObject _knifeGO;

		public override void Install()
		{
			new TanningRackStageManager(Container, _config, _stageData, _pickableSpawnArea, _knifeGO);
		}
	}
}
