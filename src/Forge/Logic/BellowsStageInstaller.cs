/*
 * Scene installer that creates a BellowsStageManager for its container, passing the serialized
 * stage config and the inherited stage data.
 */
namespace ElleLia.VF.Production.Forge.Logic
{
    using Settlement.Logic;
    using Settlement.Data;
    using Core.Architecture.Data;

    using UnityEngine;

    public class BellowsStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private WorkStationStageConfigSO _config;

        public override void Install()
        {
            new BellowsStageManager(Container, _config, _stageData);
        }
    }
}
