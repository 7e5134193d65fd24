/*
 * Runs a tanning rack workstation, where a user queues up to three recipes. Each queued recipe
 * uses one pelt, and all of them finish together when a single countdown ends. Starting the
 * process sets the timer from the configured animation length. Each tick then counts it down, and
 * when it runs out every queued recipe is crafted at once. Taking or adding a recipe to the queue
 * raises an event, and each finished recipe raises OnCrafted. Exiting or breaking the process
 * empties the queue, so nothing queued carries over to the next session.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class TanningRackStageManager : WorkStationStageManager
    {
        public override string InteractableName => _config.Name.GetLocalizedString();

        private const int TERRAIN_LAYER = 9;
        private readonly TanningRackStageConfigSO _config;
        private readonly IProductionSceneManager _productionManager;
        private readonly IPickableSceneManager _pickableSceneManager;
        private readonly List<TanningRackWorkstationItemSchemeSO> _productionQueue;
        private readonly List<IPickableObjectManager> _pickables;
        private readonly BoxCollider _pickableSpawnArea;
        private readonly GameObject _knifeGo;
        private InventoryPlayerManager _playerInventory;
        private float _timer;

        internal List<TanningRackWorkstationItemSchemeSO> ProductionQueue => _productionQueue;
        internal int QueueLength => _productionQueue.Count;
        /// <summary>
        /// The queue is capped at three entries, and callers are expected to check this before
        /// calling EnqueueScheme, which does not check it itself.
        /// </summary>
        internal bool CanAddToQueue => _productionQueue.Count < 3;
        internal float Timer => _timer;

        internal event Action<TanningRackWorkstationItemSchemeSO> OnEnqueued;
        internal event Action<TanningRackWorkstationItemSchemeSO> OnDequeued;
        public event Action<WorkStationItemSchemeSO> OnCrafted;

        /// <summary>
        /// The knife object stays hidden until a user starts interacting. The scene managers are
        /// looked up once here and reused.
        /// </summary>
        public TanningRackStageManager(IObjectContainer p_container, TanningRackStageConfigSO p_config, WorkStationStageData p_stageData, BoxCollider p_pickableSpawnArea, GameObject p_knifeGo) : base(p_container, p_config, p_stageData)
        {
            _config = p_config;
            _timer = 0;
            _productionQueue = new List<TanningRackWorkstationItemSchemeSO>();
            _pickables = new List<IPickableObjectManager>();
            _pickableSpawnArea = p_pickableSpawnArea;
            _knifeGo = p_knifeGo;
            _knifeGo.SetActive(false);
            _productionManager = Container.Scene.GetElement<IProductionSceneManager>();
            _pickableSceneManager = Container.Scene.GetElement<IPickableSceneManager>();
        }

        protected override void OnInitialized()
        {
            _playerInventory = Container.Scene.Project.Player.GetElement<InventoryPlayerManager>();
            // Adds a start check that returns false while a process is already running.
            OnStarting += _ => !IsProcessing;
            _autoExitInteraction = false;
        }

        protected override void OnDisposed()
        {
            // Clearing the events drops all subscribers, so none of them are kept alive by a
            // disposed station.
            OnEnqueued = null;
            OnDequeued = null;
            OnCrafted = null;
        }

        protected override void OnProcess()
        {
            // Duration in seconds is frames divided by frame rate. For example, 60 frames at 30
            // fps gives 2 s, and a player multiplier of 2 cuts that to 1 s. Users not tagged
            // Player always get the unscaled time.
            _timer = _config.AnimationAction.AnimationFrames / _config.AnimationAction.Animation.frameRate;
            _timer /= User.Container.GameObject.CompareTag("Player") ? PlayerProductionSpeedMultiplier : 1f;
        }

        protected override void OnExitProcess()
        {
            _productionQueue.Clear();
        }

        protected override void OnBreakProcess()
        {
            _productionQueue.Clear();
        }

        protected override void OnStartInteract()
        {
            User.Container.GetElement<IEquipmentPlayerManager>().ToggleToolsInHands(false, false);
            _knifeGo.SetActive(true);
        }

        protected override void OnEndInteract()
        {
            User.Container.GetElement<IEquipmentPlayerManager>().ToggleToolsInHands(true, true);
            _knifeGo.SetActive(false);
        }

        protected override void OnTick()
        {
            // An empty queue ends the process at once instead of running a timer with nothing to
            // craft.
            if (_productionQueue.Count == 0)
            {
                ExitProcess();
                return;
            }

            _timer -= Time.deltaTime;
            // All queued recipes complete on the same tick. FinishProcess already clears the
            // queue, so the exit that follows finds it empty.
            if (_timer <= 0)
            {
                FinishProcess();
                ExitProcess();
            }
        }

        /// <summary>
        /// For each recipe, availability is the pelt stack count minus the number of times that
        /// recipe is already queued. With 2 pelts and one copy queued, 1 remains, so it is
        /// available. With two copies queued, 0 remains, so it is not. A missing stack counts as 0.
        /// </summary>
        internal (TanningRackWorkstationItemSchemeSO Scheme, bool Availability)[] GetAvailableToProcess()
        {
            var inventory = User.Container.GetElement<IInventoryObjectManager>();

            var recipes = _productionManager.CreateSchemesWithReplacements(_config.Schemes);
            var result = new (TanningRackWorkstationItemSchemeSO, bool)[recipes.Length];

            for (int i = 0; i < recipes.Length; i++)
            {
                var recipe = recipes[i] as TanningRackWorkstationItemSchemeSO;
                int amount = inventory.GetStack(recipe.PeltScheme.ElementID.Value)?.Amount ?? 0;

                foreach (var scheme in _productionQueue)
                {
                    if (recipes[i] == scheme)
                    {
                        amount--;
                    }
                }

                result[i] = (recipe, amount >= 1);

            }
            return result;
        }

        internal void EnqueueScheme(TanningRackWorkstationItemSchemeSO p_scheme)
        {
            _productionQueue.Add(p_scheme);
            OnEnqueued?.Invoke(p_scheme);
        }

        internal void DequeueScheme(TanningRackWorkstationItemSchemeSO p_scheme)
        {
            _productionQueue.Remove(p_scheme);
            OnDequeued?.Invoke(p_scheme);
        }

        private void FinishProcess()
        {
            // Duplicate queue entries are handled one by one. Each removes its own pelt and fires
            // OnCrafted separately.
            foreach (var production in _productionQueue)
            {
                var inventoryManager = User.Container.GetElement<IInventoryObjectManager>();

                RemoveMaterials(production, inventoryManager);

                foreach (var product in production.ProducedItems)
                {
                    SpawnProducts(product);
                }


                // Subscribers such as quest nodes and achievements count crafts from this event,
                // once per queued entry.
                OnCrafted?.Invoke(production);
            }

            _productionQueue.Clear();
        }

        private void RemoveMaterials(TanningRackWorkstationItemSchemeSO p_scheme, IInventoryObjectManager p_inventoryManager)
        {
            // Each recipe uses exactly one pelt, found by the pelt scheme's element ID, from the
            // interacting user's inventory.
            p_inventoryManager.Remove(p_scheme.PeltScheme.ElementID.Value, "", 1);
        }

        private void SpawnProducts(ItemReference p_product)
        {
            // Products are created as new entities in the scene and added to the player's
            // inventory, not the user's. The inventory is cast to the concrete
            // InventoryObjectManager type to reach Add with an amount.
            var item = p_product.ItemScheme.CreateEntityInstance(Container.Scene);
            ((InventoryObjectManager)_playerInventory).Add(item, p_product.GetAmount());
        }

        private bool SpawnPickableOnGround(ItemReference p_product)
        {
            var newPickable = _pickableSceneManager.CreatePickable(p_product.ItemScheme);
            if (newPickable == null)
            {
                return false;
            }

            var go = newPickable.Container.GameObject;
            newPickable.SetAmount(p_product.GetAmount());
            newPickable.OnPicked += (_, _) => { _pickables.Remove(newPickable); };
            _pickables.Add(newPickable);

            var bounds = _pickableSpawnArea.bounds;
            var pos = new Vector3(UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
                (Container.GameObject.transform.position.y) * 100f, UnityEngine.Random.Range(bounds.min.z, bounds.max.z));
            if (Physics.Raycast(pos, Vector3.down, out var hit, 1000f, 1 << TERRAIN_LAYER))
            {
                go.transform.position = hit.point;
                return true;
            }

            go.transform.position = new Vector3(pos.x, Container.GameObject.transform.position.y, pos.z);
            return true;
        }
    }
}
