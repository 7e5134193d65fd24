/*
 * Installs the herbal workstation stage by building its manager from the scene container, the
 * herbal config asset and the stage data.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    internal class HerbalStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private HerbalStationStageConfigSO _config;

        public override void Install()
        {
            new HerbalStageManager(Container, _config, _stageData);
        }
    }
}
