/*
 * Creates the workbench stage manager from serialized fields: the workbench config and a shavings
 * visual effect, which the manager plays on the player's animation VFX events if it is assigned.
 */
namespace ElleLia.VF.Production.Workbench.Logic
{
    using Core.Architecture.Logic;
    using Core.Architecture.Data;
    using Settlement.Logic;
    using Settlement.Data;

    using UnityEngine;
    using UnityEngine.VFX;
    using ElleLia.VF.Production.Workbench.Data;

    public class WorkbenchStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private WorkbenchStageConfigSO _config;
        [SerializeField] private VisualEffect _shavingsVisualEffect;

        public override void Install()
        {
            new WorkbenchStageManager(Container, _config, _stageData, _shavingsVisualEffect);
        }
    }
}
