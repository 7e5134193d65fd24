/*
 * A station stage that cannot be selected. Each time it processes, it raises the forge's
 * efficiency by a fixed amount, starts the forge if it is idle, and ends its own process at once.
 * It looks up the forge stage once on initialization, so the station must contain a
 * ForgeStageManager.
 */
namespace ElleLia.VF.Production.Forge.Logic
{
    using Settlement.Logic;
    using Settlement.Data;
    using Core.Architecture.Data;

    using Items.Inventory.Logic;
    using Items.Data;
    using DayTime.Logic;

    public class BellowsStageManager : WorkStationStageManager
    {
        public override string InteractableName => "Bellows";
        public override bool CanBeSelected => false;

        private ForgeStageManager _forgeManager;
        private static readonly float _efficiencyModifyValue = 5;

        public BellowsStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config, WorkStationStageData p_stageData)
            : base(p_container, p_config, p_stageData) { }

        protected override void OnInitialized()
        {
            _forgeManager = Station.GetStage<ForgeStageManager>();
        }
        
        protected override void OnProcess()
        {
            _forgeManager.EfficiencyController.Modify(_efficiencyModifyValue);

            if (!_forgeManager.IsProcessing)
            {
                _forgeManager.Process();
            }

            ExitProcess();
        }
    }
}
