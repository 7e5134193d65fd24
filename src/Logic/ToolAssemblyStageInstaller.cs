/*
 * Builds a tool assembly stage manager from serialized config and data, together with the stage
 * data held by the base installer. The constructed manager is not kept by the installer.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class ToolAssemblyStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private ToolAssemblyStageConfigSO _config;
        [SerializeField] private ToolAssemblyStageData _data;

        public override void Install()
        {
            new ToolAssemblyStageManager(Container, _config, _data, _stageData);
        }
    }
}
