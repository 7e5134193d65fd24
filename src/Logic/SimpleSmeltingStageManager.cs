/*
 * Adds a lock to the base smelting stage. Interaction is disabled after each exit and enabled
 * again only when the station's simple pouring stage exits, so smelting stays unavailable until
 * pouring has finished.
 */
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using UnityEngine.VFX;
using ElleLia.Core.Architecture.Data;
namespace ElleLia.VF.Production.Logic
{
    public class SimpleSmeltingStageManager : SmeltingStageManager
    {
        /// <summary>
        /// Found after the base initialization; its OnExited event re-enables interaction on this
        /// stage.
        /// </summary>
        protected SimplePouringStageManager _pouringManager;

        public SimpleSmeltingStageManager(IObjectContainer p_container, WorkStationItemSchemeSO[] p_availableSchemes, WorkStationStageConfigSO p_config, VisualEffect[] p_vfxs, WorkStationStageData p_stageData, SmeltingStageData p_smeltingData) : base(p_container, p_availableSchemes, p_config, p_vfxs, p_stageData, p_smeltingData)
        {
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            _pouringManager = Station.GetStage<SimplePouringStageManager>();
            _pouringManager.OnExited += (IWorkStationStageManager _) => EnableInteraction();
        }

        protected override void OnExitProcess()
        {
            base.OnExitProcess();
            // Runs after the base exit handling, so interaction ends up disabled whatever the base
            // did.
            DisableInteraction();
        }
    }
}
