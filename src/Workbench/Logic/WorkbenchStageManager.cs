/*
 * Runs a crafting stage. CreateTransaction checks that the user's inventory and the scene's
 * storages hold the materials for a set of orders, then queues their schemes. Processing is driven
 * one of two ways. Either the player's action animation drives it and it ends when the animation
 * finishes, or, when the config has no animation action, a timer set to the longest queued
 * production time counts down in OnTick. ExitProcess then crafts each queued scheme in order:
 * materials come out of storages before the inventory, and the product goes to the inventory
 * before a storage. If the product fits nowhere, the materials are handed back. Breaking the
 * process drops the queue.
 */
namespace ElleLia.VF.Production.Workbench.Logic
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.VFX;

    using Core.Architecture.Data;
    using Settlement.Logic;
    using Settlement.Data;
    using Items.Data;
    using Items.Inventory.Logic;
    using Items.Inventory.Equipment.Logic;
    using Construction.Data;
    using Items.Inventory.Equipment.Data;
    using DayTime.Logic;
    using ElleLia.VF.Production.Logic;
    using ElleLia.VF.Production.Workbench.Data;

    public class WorkbenchStageManager : WorkStationStageManager
    {
        public override string InteractableName => _config.StageName;
        public WorkStationItemSchemeSO[] Schemes => GetSchemes();
		
		internal WorkbenchStageConfigSO Config => _config;
        internal int QueueLength => _productionQueue.Count;
        /// <summary>
        /// True when the config has no animation action; the stage is then timed by
        /// _productionTimer instead of by the player's animation.
        /// </summary>
        internal bool HasCustomProgress => _config.AnimationAction == null;
        internal float ProductionProgress
        {
            // Fraction of time still remaining, so it falls from 1 to 0. With a 10 s time and 4 s
            // elapsed, it is 6 / 10 = 0.6. In animation mode it stays 0.
            get
            {
                if (!HasCustomProgress)
                {
                    return 0;
                }

                return _productionTimer / _productionTime;
            }
        }

        public event System.Action<WorkStationItemSchemeSO> OnDequeued;
        public event System.Action<WorkStationItemSchemeSO> OnCrafted;

        private readonly IStorageSceneManager _storagesManager;
        private readonly IProductionSceneManager _productionManager;
        private readonly WorkbenchStageConfigSO _config;
        private readonly VisualEffect _shavingsVisualEffect;

        private readonly Queue<WorkStationItemSchemeSO> _productionQueue = new Queue<WorkStationItemSchemeSO>();

        /// <summary>
        /// Length of the current timed run and the countdown within it, both set in OnProcess.
        /// </summary>
        private float _productionTime;
        private float _productionTimer;

        public WorkbenchStageManager(IObjectContainer p_container, WorkbenchStageConfigSO p_config, WorkStationStageData p_stageData, VisualEffect p_shavingsVisualEffect)
            : base(p_container, p_config, p_stageData)
        {
            _config = p_config;
            _shavingsVisualEffect = p_shavingsVisualEffect;
            _storagesManager = p_container.Scene.GetElement<IStorageSceneManager>();
            _productionManager = p_container.Scene.GetElement<IProductionSceneManager>();
        }

        protected override void OnInitialized()
        {
            // Adds an OnStarting handler that answers false while a process is already running.
            OnStarting += _ => !IsProcessing;

            _autoExitInteraction = false;
        }

        protected override void OnDisposed()
        {
            // Drops all subscribers so that outside handlers are not kept by a disposed stage.
            OnDequeued = null;
            OnCrafted = null;
        }

        protected override void OnProcess()
        {
            Debug.Log("Workbench: Process");

            if (!HasCustomProgress)
            {
                // The player's animation decides when crafting ends. Both handlers are removed
                // again when that animation ends, so each run subscribes only once.
                _currentPlayerUser.OnActionAnimationEnded += ActionAnimationEndedHandler;
                _currentPlayerUser.OnVfxAnimationEvent += ActionAnimationVfxEventsHandler;
            }
            else
            {
                // Queued items are made side by side: the run lasts as long as the slowest scheme.
                // Schemes of 5 s and 8 s give 8 s, not 13 s.
                float productionTime = 0;
                foreach (var scheme in _productionQueue)
                {
                    productionTime = Mathf.Max(productionTime, scheme.ProductionTime);
                }
                _productionTime = productionTime;
                _productionTimer = productionTime;
            }
        }

        protected override void OnTick()
        {
            // The base tick runs first. The countdown matters only in timed mode, where reaching
            // zero crafts the queue through ExitProcess.
            base.OnTick();

            if (HasCustomProgress)
            {
                _productionTimer -= Time.deltaTime;

                if (_productionTimer <= 0)
                {
                    ExitProcess();
                }
            }
        }

        private void ActionAnimationEndedHandler()
        {
            _currentPlayerUser.OnActionAnimationEnded -= ActionAnimationEndedHandler;
            _currentPlayerUser.OnVfxAnimationEvent -= ActionAnimationVfxEventsHandler;
            ExitProcess();
        }

        protected override void OnExitProcess()
        {
            while (_productionQueue.Count > 0)
            {
                WorkStationItemSchemeSO scheme = _productionQueue.Dequeue();
                // Materials and products move through the current user's inventory, which is
                // looked up for each scheme.
                IInventoryObjectManager inventoryManager = User.Container.GetElement<IInventoryObjectManager>();

                // nothing is crafted without all its materials, and they come back when the product has no place
                if (!RemoveMaterials(scheme, inventoryManager))
                {
                    continue;
                }

                if (!AddItem(scheme, inventoryManager))
                {
                    // Refunded materials go to the user's inventory, whichever source they were
                    // removed from, and the scheme is not reported as crafted.
                    foreach (var material in scheme.NeededMaterials)
                    {
                        inventoryManager.Add(material.ItemReference);
                    }

                    continue;
                }

                // Raised only for schemes whose materials were removed and whose product was
                // placed.
                OnCrafted?.Invoke(scheme);
            }

            _productionQueue.Clear();
        }

        protected override void OnBreakProcess()
        {
            Debug.Log("Workbench: Break");
            // Breaking discards the queued orders. Materials are removed only in OnExitProcess, so
            // none have been taken yet.
            _productionQueue.Clear();
        }

        protected override void OnStartInteract()
        {
            // Tools in hand are put away for the interaction and brought back in OnEndInteract.
            IEquipmentPlayerManager inventoryEquipmentManager = User.Container.GetElement<IEquipmentPlayerManager>();

            inventoryEquipmentManager.ToggleToolsInHands(false);
        }

        protected override void OnEndInteract()
        {
            IEquipmentPlayerManager inventoryEquipmentManager = User.Container.GetElement<IEquipmentPlayerManager>();

            inventoryEquipmentManager.ToggleToolsInHands(true, true);
        }

        internal bool CreateTransaction(WorkbenchOrder[] p_orders)
        {
            // An empty order list queues nothing and reports failure.
            if (p_orders.Length == 0)
            {
                return false;
            }

            foreach (WorkbenchOrder order in p_orders)
            {
                // First, each scheme on its own must be affordable once, from the inventory or
                // from the storages.
                if (!CheckRequirements(order.Scheme, 1))
                {
                    return false;
                }
            }

            // all the orders' materials together
            foreach (var material in p_orders.SelectMany(x => x.Scheme.NeededMaterials).GroupBy(x => x.ItemReference.ItemScheme))
            {
                if (GetItemAmount(material.Key) < material.Sum(x => x.ItemReference.GetAmount()))
                {
                    return false;
                }
            }

            // Nothing is queued until every check has passed, so a failed transaction leaves the
            // queue unchanged.
            foreach (WorkbenchOrder order in p_orders)
            {
                _productionQueue.Enqueue(order.Scheme);
            }

            return true;
        }

        /// <summary>
        /// Virtual so a derived stage can offer a different scheme list; Schemes reads through this
        /// method.
        /// </summary>
        public virtual WorkStationItemSchemeSO[] GetSchemes()
        {
            return Config.Schemes;
        }

        private void ActionAnimationVfxEventsHandler()
        {
            // Plays on each VFX event from the player's animation, and is skipped when no effect
            // was assigned.
            _shavingsVisualEffect?.Play();
        }

        public virtual bool CheckRequirements(WorkStationItemSchemeSO p_scheme, int p_amount)
        {
            ProductionRequirementsArgs args = new ProductionRequirementsArgs()
            {
                Scheme = p_scheme,
                Amount = p_amount
            };

            bool userRequirement = CheckUserRequirements(args);
            bool storageRequirement = CheckStorageRequirements(args);

            // Either source must cover every material on its own. A scheme whose materials are
            // split between inventory and storages, with neither holding enough, fails here.
            return userRequirement || storageRequirement;
        }

        public int GetItemAmount(ItemSchemeSO p_itemScheme)
        {
            IInventoryObjectManager inventoryManager = User.Container.GetElement<IInventoryObjectManager>();
            int userAmount = inventoryManager.GetItemAmount(p_itemScheme);
            int storageAmount = _storagesManager.GetItemAmount(p_itemScheme);
            return userAmount + storageAmount;
        }

        private bool CheckUserRequirements(ProductionRequirementsArgs p_args)
        {
            IInventoryObjectManager inventoryManager = User.Container.GetElement<IInventoryObjectManager>();

            bool hasNeeded = true;
            foreach (var material in p_args.Scheme.NeededMaterials)
            {
                // A missing stack counts as zero. The need is the amount per craft times
                // p_args.Amount, for example 2 nails × 3 = 6.
                if ((inventoryManager.GetStack(material.ItemReference)?.Amount ?? 0) < material.ItemReference.GetAmount() * p_args.Amount)
                {
                    hasNeeded = false;
                    break;
                }
            }

            return hasNeeded;
        }

        private bool CheckStorageRequirements(ProductionRequirementsArgs p_args)
        {
            foreach (var material in p_args.Scheme.NeededMaterials)
            {
                // Storage stacks are looked up by an ID built from the material's element ID; a
                // missing stack counts as zero.
                UlongID id = new UlongID(material.ItemReference.ItemScheme.ElementID.Value, 0);
                int amount = GetItemAmountFromStorages(id);
                int needed = material.ItemReference.GetAmount() * p_args.Amount;
                if (amount < needed)
                {
                    return false;
                }
            }
            return true;
        }

        private bool RemoveMaterials(WorkStationItemSchemeSO p_scheme, IInventoryObjectManager p_inventoryManager)
        {
            // A list copy, because removing materials from storages shrinks it.
            List<InspectorItem> materialItems = p_scheme.NeededMaterials.ToList();
            if (RemoveMaterialsFromStorages(ref materialItems))
            {
                return true;
            }

            return RemoveMaterialsFromInventory(p_inventoryManager, ref materialItems);
        }

        private bool RemoveMaterialsFromStorages(ref List<InspectorItem> p_materialItems)
        {
            // Walks backwards so RemoveAt keeps the remaining indices valid. Each material taken
            // from storages leaves the list, so after the first failure the list holds only what
            // the inventory must supply. For materials A, B, C with A absent from storages, C and
            // B come from storages and only A from the inventory.
            for (int i = p_materialItems.Count - 1; i >= 0; i--)
            {
                ItemStack stack = _storagesManager.GetStack(p_materialItems[i].ItemReference.ItemScheme);

                if (stack == null)
                {
                    return false;
                }

                // Copies the storage stack with its amount set to this material's need, so only
                // that many are removed.
                ItemStack stackForRemove = new ItemStack(stack)
                {
                    Amount = p_materialItems[i].ItemReference.GetAmount()
                };

                if (!_storagesManager.Remove(stackForRemove))
                {
                    return false;
                }

                p_materialItems.RemoveAt(i);
            }

            return true;
        }

        private bool RemoveMaterialsFromInventory(IInventoryObjectManager p_inventoryManager, 
            ref List<InspectorItem> p_materialItems)
        {
            for (int i = p_materialItems.Count - 1; i >= 0; i--)
            {
                // Stops at the first material the inventory cannot give up.
                if (!p_inventoryManager.Remove(p_materialItems[i].ItemReference))
                {
                    return false;
                }
            }

            return true;
        }

        private bool AddItem(WorkStationItemSchemeSO p_scheme, IInventoryObjectManager p_inventoryManager)
        {
            // The inventory is tried first; the storages receive the product only when it does not
            // fit there.
            if (AddItemToInventory(p_inventoryManager, p_scheme))
            {
                return true;
            }

            return AddItemToStorage(p_scheme);
        }

        private bool AddItemToStorage(WorkStationItemSchemeSO p_scheme)
        {
            // With no storage in the scene the product has nowhere else to go. Otherwise a fresh
            // item instance is built for this attempt.
            if (_storagesManager.StorageItemsLookup.Count > 0)
            {
                var item = CreateItem(p_scheme.ItemScheme);
                var itemStack = new ItemStack(Container.Scene, item, p_scheme.Amount);

                return _storagesManager.Add(itemStack);
            }

            return false;
        }

        private bool AddItemToInventory(IInventoryObjectManager p_inventoryManager, 
            WorkStationItemSchemeSO p_scheme)
        {
            var item = CreateItem(p_scheme.ItemScheme);
            return p_inventoryManager.Add(item, p_scheme.Amount);
        }

        private int GetItemAmountFromStorages(UlongID p_itemId)
        {
            ItemStack stack = _storagesManager.GetStack(p_itemId);

            if (stack == null)
            {
                return 0;
            }

            return stack.Amount;
        }

        private Item CreateItem(ItemSchemeSO p_itemScheme)
        {
            // Tools and clothes with durability get a production modifier applied to their
            // maximum, floored, and are then repaired to that new maximum: a durability of 120
            // with a modifier of 1.25 becomes 150.
            var createdItem = p_itemScheme.CreateEntityInstance(Container.Scene, 0, "", true);

            if (createdItem is ToolItem createdToolItem)
            {
                if (createdToolItem.DurabilityType != DurabilityType.None)
                {
                    float productionDurabilityModifier = _productionManager.GetToolsDurabilityModifier();

                    int newDurability = Mathf.FloorToInt(createdToolItem.Durability * productionDurabilityModifier);

                    createdToolItem.SetMaxDurability((ushort)newDurability);
                    createdToolItem.RepairDurability(newDurability);
                }
            }
            
            if (createdItem is ClothItem createdClothItem)
            {
                if (createdClothItem.DurabilityType != DurabilityType.None)
                {
                    float productionDurabilityModifier = _productionManager.GetClothsDurabilityModifier();

                    int newDurability = Mathf.FloorToInt(createdClothItem.Durability * productionDurabilityModifier);

                    createdClothItem.SetMaxDurability((ushort)newDurability);
                    createdClothItem.RepairDurability(newDurability);
                }
            }

            return createdItem;
        }
    }

    public class WorkbenchOrder
    {
        public WorkStationItemSchemeSO Scheme;
    }

    /// <summary>
    /// Scheme and craft count for the requirement checks; Amount multiplies each material's need.
    /// </summary>
    public class ProductionRequirementsArgs
    {
        public WorkStationItemSchemeSO Scheme;
        public int Amount;
    }
}
