/*
 * Creates the grindstone stage manager from the inherited container and stage data plus its own
 * fields. Unlike the anvil installer, this one keeps the stage config as its own field rather than
 * inside the stage data.
 */
using UnityEngine;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Logic
{
    public class GrindstoneStageInstaller : WorkStationStageInstaller
    {
        [SerializeField]
        private WorkStationStageConfigSO _config;
        [SerializeField]
        private GrindstoneStageData _data;

        public override void Install()
        {
            new GrindstoneStageManager(
                Container,
                _config,
                _data,
                _stageData);
        }
    }
}
