/*
 * Runs the pouring stage between smelting and forming: once smelting has exited with orders
 * cached, pouring takes those orders, plays its effect and triggers the forming stage. With an
 * action animation and a player user, forming runs on the animation's action event and the stage
 * exits when the animation ends; otherwise forming and exit happen at once. The orders stay here
 * until ResolveTransaction clears them, and only the interaction flag is saved.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.Core.Architecture.Data;
    using ElleLia.Core.Save.Data;
    using ElleLia.Core.Save.Logic;
    using ElleLia.VF.Save.Logic;
    using ElleLia.VF.Settlement.Data;
    using ElleLia.VF.Settlement.Logic;
    using UnityEngine.VFX;

    public class PouringStageManager : WorkStationStageManager, ISavableObjectManager
    {
        #region FIELDS

        protected SmeltingStageManager _smeltingManager;
        private readonly VisualEffect _vfx;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Orders taken from smelting; while this is non-null, IsProcessed is true.
        /// </summary>
        private SmelterOrder[] _cacheOrders;

        public string SaveRegisterID => "94cd7d7e-5f67-4dc5-9ea1-c04d0989f719";

        public bool CanSaveObject => true;

        internal bool IsProcessed => _cacheOrders != null;

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public PouringStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config, VisualEffect p_vfx, WorkStationStageData p_stageData) : base(p_container, p_config, p_stageData)
        {
            _vfx = p_vfx;
            _vfx?.Stop();
        }

        #endregion CONSTRUCTORS

        #region LOGIC MANAGER

        protected override void OnInitialized()
        {
            // Interaction stays off until smelting exits, so pouring is not offered before
            // smelting has run.
            DisableInteraction();

            _smeltingManager = Station.GetStage<SmeltingStageManager>();

            // Start is allowed only when neither stage is processing and smelting holds cached
            // orders.
            OnStarting += _ => !IsProcessing && !_smeltingManager.IsProcessing && _smeltingManager.IsProcessed;

            _smeltingManager.OnExited += _ => EnableInteraction();
        }

        #endregion LOGIC MANAGER

        #region STAGE MANAGER

        protected override void OnProcess()
        {
            if (_smeltingManager.IsProcessing)
                ExitProcess();
            // Moves the orders out of the smelting stage and clears its cache there, which lets
            // smelting accept a new transaction.
            _cacheOrders = _smeltingManager.ResolveTransaction();

            _vfx?.Play();

            if (Config.HasActionAnimation)
            {
                if (User is IWorkStationUserPlayerManager playerManager)
                {
                    // Forming waits for the animation's action event, and exit waits for its end,
                    // where both handlers are removed again.
                    playerManager.OnActionEvent += ActionEventHandler;
                    playerManager.OnActionAnimationEnded += ActionAnimationEndedHandler;
                }
                else
                {
                    ProcessFormingStage();
                    ExitInteraction();
                    ExitProcess();
                }
            }
            else
            {
                ProcessFormingStage();
                ExitInteraction();
                ExitProcess();
            }
        }

        protected override void OnExitProcess()
        {
            // Turned off after each pour, so the next pour has to wait for smelting to exit again.
            DisableInteraction();
        }

        /// <summary>
        /// Hands the cached orders over once and clears them, so IsProcessed turns false and a
        /// second call returns null.
        /// </summary>
        internal SmelterOrder[] ResolveTransaction()
        {
            SmelterOrder[] cache = _cacheOrders;
            _cacheOrders = null;

            return cache;
        }

        #endregion STAGE MANAGER

        #region ACTION EVENTS

        private void ActionEventHandler()
        {
            ProcessFormingStage();
        }

        private void ActionAnimationEndedHandler()
        {
            IWorkStationUserPlayerManager playerManager = User as IWorkStationUserPlayerManager;
            playerManager.OnActionEvent -= ActionEventHandler;
            playerManager.OnActionAnimationEnded -= ActionAnimationEndedHandler;

            ExitInteraction();
            ExitProcess();
        }

        private void ProcessFormingStage()
        {
            _audioManager.Post(Config.ActionSfx, Container.GameObject);

            Station.GetStage<FormingStageManager>().Process();
        }

        #endregion ACTION EVENTS

        #region SAVE

        public void Save(ISaveRegisterController p_register)
        {
            // Slot 0 holds whether interaction is enabled; cached orders are not written.
            p_register.SetValue(0, IsInteractionEnable());
        }

        public void Load(ILoadRegisterController p_register)
        {
            // A missing value defaults to true and enables interaction; a saved false leaves it as
            // OnInitialized set it.
            bool isInteractionEnable = p_register.GetValue<bool>(0, true);

            if (isInteractionEnable)
                EnableInteraction();
        }

        #endregion SAVE
    }
}
