using ElleLia.VF.Production.Forge.Data;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Forge.Logic
{
    public class ForgeStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private WorkStationStageConfigSO _config;
        [SerializeField] private ForgeStageData _data;

        /// <summary>
        /// Only builds the stage manager from the serialized config and data and the inherited
        /// _stageData.
        /// </summary>
        public override void Install()
        {
            new ForgeStageManager(Container, _config, _data, _stageData);
        }
    }
}
