/*
 * Runs the smelting stage of a work station: CreateTransaction checks the user's inventory for
 * every material the chosen orders need, removes them and caches the orders; processing then runs
 * a fuel-controller timer sized by the slowest order and exits when it finishes. Effects start
 * only while processing and with fuel burning, and stop on exit, break or extinguishing.
 * ResolveTransaction hands the orders to the next stage and clears them, which frees this stage
 * for a new transaction. Save writes orders, processing state and runtime sub-registers for fuel
 * and timer, and Load rebuilds them.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.Core.Architecture.Data;
    using ElleLia.Core.Save.Data;
    using ElleLia.Core.Save.Logic;
    using ElleLia.VF.DateTime.Logic;
    using ElleLia.VF.Items.Data;
    using ElleLia.VF.Items.Inventory.Logic;
    using ElleLia.VF.Save.Logic;
    using ElleLia.VF.Settlement.Data;
    using ElleLia.VF.Settlement.Logic;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.VFX;

    public class SmeltingStageManager : WorkStationStageManager, IWorkStationStageFuelable, ISavableObjectManager
    {
        #region FIELDS

        private readonly IDateTimeSceneManager _dateTimeSceneManager;
        private readonly WorkStationItemSchemeSO[] _availableSchemes;

        private readonly VisualEffect[] _vfxs;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Orders paid for by CreateTransaction and not yet resolved; while non-null, a new
        /// transaction is refused.
        /// </summary>
        private SmelterOrder[] _cacheOrders;

        internal bool IsProcessed => _cacheOrders != null;
        /// <summary>
        /// Minutes left on the smelting timer, or 0 when no timer exists yet.
        /// </summary>
        internal ulong Time => _smeltingTimer?.GetMinutesLeft() ?? 0;

        public SmelterOrder[] Orders => _cacheOrders;

        public string SaveRegisterID => "d9be24e3-669b-4709-99f6-6eb10636a6d1";

        public bool CanSaveObject => true;

        public WorkStationItemSchemeSO[] AvailableSchemes => _availableSchemes;

        public bool AlwaysUseFuel => false;

        public WorkStationFuelController FuelController { get; }

        private FuelControllerTimer _smeltingTimer;

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public SmeltingStageManager(IObjectContainer p_container, WorkStationItemSchemeSO[] p_availableSchemes, WorkStationStageConfigSO p_config, VisualEffect[] p_vfxs,
            WorkStationStageData p_stageData, SmeltingStageData p_smeltingData) : base(
            p_container, p_config, p_stageData)
        {
            _availableSchemes = p_availableSchemes;

            _vfxs = p_vfxs;

            _dateTimeSceneManager = Container.Scene.GetElement<IDateTimeSceneManager>();
            // Uses the first fuel resource database in the project and passes the smelting data's
            // burning-time multiplier to the controller.
            FuelController = new WorkStationFuelController(
                Container.Scene.Project.Databases.GetDatabasesOfType<WorkStationFuelResourceDatabaseSO>()[0],
                Container.Scene.GetElement<IDateTimeSceneManager>(), p_smeltingData.BurningTimeMultiplier);
        }

        #endregion CONSTRUCTORS

        #region LOGIC MANAGER

        protected override void OnInitialized()
        {
            StopVfxs();
            
            // Refuelling restarts effects only while smelting is running; running out of fuel
            // stops them.
            FuelController.OnFueled += _ =>
            {
                if (IsProcessing)
                    StartVfxs();
            };
            FuelController.OnExtinguished += _ => StopVfxs();

            _autoExitInteraction = false;
        }

        protected override void OnDisposed()
        {
            FuelController.OnDisposed();
        }

        #endregion LOGIC MANAGER

        #region STAGE MANAGER

        protected override void OnProcess()
        {
            Debug.Log("Smelting: Process");
            // Expects orders cached by CreateTransaction; the duration is the slowest order's
            // time, not the sum, so orders of 30 and 60 give 60.
            float time = 0;
            foreach (var order in _cacheOrders)
                if (time < order.Scheme.ProductionTime)
                    time = order.Scheme.ProductionTime;
            // Only a user tagged Player gets the speed multiplier: with multiplier 2, 60 becomes
            // 30.
            if (User.Container.GameObject.CompareTag("Player")) time /= PlayerProductionSpeedMultiplier;
            // Converts to game minutes by dividing by the day's minute threshold and rounding; 30
            // with a threshold of 0.5 gives 60 minutes.
            ulong minutes = (ulong) Mathf.RoundToInt(time / _dateTimeSceneManager.Day.MinuteThreshold);
            // The timer is created by the fuel controller, and its finish ends processing.
            _smeltingTimer = FuelController.CreateTimer(minutes);
            _smeltingTimer.OnFinish += ExitProcess;
            // Effects start now only if fuel is already burning; otherwise the OnFueled handler
            // starts them later.
            if (FuelController.HasFuel())
                StartVfxs();
        }

        protected override void OnExitProcess()
        {
            StopVfxs();
        }

        protected override void OnBreakProcess()
        {
            StopVfxs();
            // Unhooked so the old timer cannot end a later process; the cached orders are
            // discarded.
            _smeltingTimer.OnFinish -= ExitProcess;

            _cacheOrders = null;
        }

        internal bool HasCachedOrders()
        {
            return _cacheOrders != null;
        }

        /// <summary>
        /// Returns false and changes nothing when busy, already holding orders, without a user or
        /// with no orders; otherwise it totals the materials, checks them all and only then removes
        /// them, so a shortfall removes nothing.
        /// </summary>
        internal bool CreateTransaction(SmelterOrder[] p_orders)
        {
            if (IsProcessing || HasCachedOrders())
                return false;

            if (User == null)
                return false;

            if (p_orders.Length == 0)
                return false;

            // Totals per item across all orders: two orders whose schemes each need 3 of one ore
            // require 6 in the inventory.
            Dictionary<ItemSchemeSO, int> neededResources = new();

            foreach (var order in p_orders)
                foreach (var resource in order.Scheme.NeededMaterials)
                {
                    int resourceAmount = resource.ItemReference.GetAmount();
                    if (neededResources.ContainsKey(resource.ItemReference.ItemScheme))
                        neededResources[resource.ItemReference.ItemScheme] += resourceAmount;
                    else
                        neededResources.Add(resource.ItemReference.ItemScheme, resourceAmount);
                }

            IInventoryObjectManager inventoryObjectManager = User.Container.GetElement<IInventoryObjectManager>();

            bool isCollectable = true;
            // Stops at the first item that is missing or short; nothing has been removed at this
            // point.
            foreach (var resource in neededResources)
            {
                ItemStack itemStack = inventoryObjectManager.GetStack(resource.Key);

                if (itemStack == null || itemStack.Amount < resource.Value)
                {
                    isCollectable = false;
                    break;
                }
            }

            if (!isCollectable)
                return false;

            // Reached only when every item passed the check, so the inventory is never partly
            // charged.
            foreach (var resource in neededResources)
                inventoryObjectManager.Remove(resource.Key, null, resource.Value);

            _cacheOrders = p_orders;

            return true;
        }

        /// <summary>
        /// Hands the orders over once and clears them; a second call returns null.
        /// </summary>
        internal SmelterOrder[] ResolveTransaction()
        {
            SmelterOrder[] cache = _cacheOrders;
            _cacheOrders = null;

            return cache;
        }

        #endregion STAGE MANAGER

        #region VFX

        private void StopVfxs()
        {
            foreach (var vfx in _vfxs)
                vfx.Stop();
        }

        private void StartVfxs()
        {
            foreach (var vfx in _vfxs)
                vfx.Play();
        }

        #endregion VFX

        #region SAVE

        public void Save(ISaveRegisterController p_register)
        {
            // Clears runtime registers from any earlier save before fresh ones are created.
            p_register.RemoveAllRuntimeElements();

            Guid fuelGuid = p_register.CreateRuntimeRegister(WorkStationFuelController.SAVE_REGISTER_ID);
            p_register.SubscribeRuntimeRegisterSaveCallback(fuelGuid, FuelController.Save);

            // Guid.Empty in slot 4 marks that no timer existed, and Load then skips restoring one.
            Guid timerGuid = Guid.Empty;
            if (_smeltingTimer != null)
            {
                timerGuid = p_register.CreateRuntimeRegister(FuelControllerTimer.SAVE_REGISTER_ID);
                p_register.SubscribeRuntimeRegisterSaveCallback(timerGuid, _smeltingTimer.Save);
            }

            // Orders are stored as two parallel arrays, amounts and scheme ids, both empty when
            // nothing is cached.
            if (_cacheOrders != null)
            {
                p_register.SetValue(0, _cacheOrders.Select(x => x.Amount).ToArray());
                p_register.SetValue(1, _cacheOrders.Select(x => x.Scheme.ElementID).ToArray());
            }
            else
            {
                p_register.SetValue(0, Array.Empty<int>());
                p_register.SetValue(1, Array.Empty<UintID>());
            }

            p_register.SetValue(2, IsProcessing);
            p_register.SetValue(3, fuelGuid);
            p_register.SetValue(4, timerGuid);
        }

        public void Load(ILoadRegisterController p_register)
        {
            int[] amounts = p_register.GetValue<int[]>(0);
            UintID[] ids = p_register.GetValue<UintID[]>(1);
            bool isProcessing = p_register.GetValue<bool>(2);

            Guid fuelGuid = p_register.GetValue<Guid>(3);
            Guid timerGuid = p_register.GetValue<Guid>(4);

            // Processing state is restored inside the fuel callback, after the fuel is loaded, so
            // effects start only if the loaded fuel is burning.
            p_register.SubscribeRuntimeRegisterLoadCallback(fuelGuid, r =>
            {
                FuelController.Load(r);

                if (!isProcessing)
                    return;

                IsProcessing = true;

                if (FuelController.HasFuel())
                    StartVfxs();

                PublishOnProcessing();
            });

            // The timer is rebuilt only for a stage that was processing and saved one, and is
            // hooked to ExitProcess again.
            if (isProcessing && timerGuid != Guid.Empty)
                p_register.SubscribeRuntimeRegisterLoadCallback(timerGuid, r =>
                {
                    _smeltingTimer = FuelControllerTimer.CreateAndLoad(r, FuelController, _dateTimeSceneManager);
                    _smeltingTimer.OnFinish += ExitProcess;
                });

            _cacheOrders = null;
            // Schemes are looked up by the saved ids; index i of both arrays forms one order.
            if (amounts.Length > 0)
            {
                _cacheOrders = new SmelterOrder[amounts.Length];
                for (int index = 0; index < _cacheOrders.Length; index++)
                {
                    WorkStationItemSchemeSO scheme = Container.Scene.Project.Databases.GetDatabaseElement<WorkStationItemSchemeSO>(ids[index]);
                    _cacheOrders[index] = new SmelterOrder(scheme, amounts[index]);
                }
            }
        }

        #endregion SAVE
    }
}
