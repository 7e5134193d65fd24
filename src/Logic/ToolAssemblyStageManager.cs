/*
 * Runs the assembly stage of a work station: CreateTransaction checks and removes the scheme's
 * materials and caches the scheme, and OnProcess starts a countdown from it. When the countdown
 * ends, other users exit at once, while a player plays a category-specific animation. The first
 * animation event creates the result as a pickable in the chosen group or as an inventory item,
 * and armor, shield and tool results get scaled durability and statistic modifiers. The
 * animation's end sets _lateExit, so the next tick calls ExitProcess, which raises both crafted
 * events and clears the cached scheme.
 */
using System;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.Structure.Helpers;
using ElleLia.Helpers;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class ToolAssemblyStageManager : WorkStationStageManager, IWorkStationAchievementStage<ToolAssemblySchemeSO>
    {
        private readonly ToolAssemblyStageConfigSO _config;
        private readonly ToolAssemblyStageData _data;
        private readonly IProductionSceneManager _productionManager;
        private readonly ItemsDatabaseSO _itemsDatabase;
        
        private IWorkStationUserPlayerManager _playerUser;
        private IInventoryObjectManager _playerInventoryManager;
        private AnimationDataSO _currentAnimation;

        private Transform _currentGroup;
        private IPickableObjectManager _pickable;
        private ToolAssemblySchemeSO _cacheScheme;
        /// <summary>
        /// Full countdown length; _timer holds the seconds left, and ProductionProgress divides the
        /// two.
        /// </summary>
        private float _productionTime;
        private float _timer;
        /// <summary>
        /// Set when the player's animation ends, so the next OnTick calls ExitProcess instead of
        /// counting down.
        /// </summary>
        private bool _lateExit;
        /// <summary>
        /// Makes AnimationEventHandler create the result only on the first event after the
        /// countdown.
        /// </summary>
        private bool _isObjectCreated;
        
        public event Action<ToolAssemblySchemeSO> OnCrafted;
        public event Action<ToolAssemblySchemeSO> OnSchemeCrafted;
        public override string InteractableName => _config.StageName;
        internal IPickableObjectManager Pickable => _pickable;
        internal bool HasCustomProgress => _config.HasCustomProgress;
        /// <summary>
        /// Example: 3 of 10 seconds left gives 0.3, so progress runs from 1 down to 0; stages
        /// without custom progress report 0.
        /// </summary>
        internal float ProductionProgress => HasCustomProgress ? _timer / _productionTime : 0; 

        public ToolAssemblyStageManager(IObjectContainer p_container, ToolAssemblyStageConfigSO p_config,
            ToolAssemblyStageData p_data, WorkStationStageData p_stageData) : base(p_container, p_config, p_stageData)
        {
            _data = p_data;
            _config = p_config;
            _productionManager = Container.Scene.GetElement<IProductionSceneManager>();
            _itemsDatabase = Container.Scene.Project.Databases.GetElement<ItemsDatabaseSO>();
        }

        protected override void OnInitialized()
        {
            // Blocks a new start while a process runs or while the last pickable result has not
            // been picked up, since only PickablePickedHandler clears _pickable.
            OnStarting += (_) => !IsProcessing && _pickable is null;
        }

        protected override void OnDisposed()
        {
        }

        protected override void OnProcess()
        {
            _playerInventoryManager = User.Container.GetElement<IInventoryObjectManager>();
            _lateExit = false;
            
            // CreateTransaction must have cached the scheme first. A scheme time of 12 with a
            // multiplier of 1.5 makes a player wait 8 seconds, while other users wait 12.
            float productionTime = User.Container.GameObject.CompareTag("Player") ?
                _cacheScheme.ProductionTime / PlayerProductionSpeedMultiplier : _cacheScheme.ProductionTime;

            _timer = productionTime;
            _productionTime = productionTime;
        }

        protected override void OnExitProcess()
        {
            OnCrafted?.Invoke(_cacheScheme);
            OnSchemeCrafted?.Invoke(_cacheScheme);
            _cacheScheme = null;
        }
        
        protected override void OnBreakProcess()
        {
            Debug.Log("Tool assembly: Break");
            ExitInteraction();
        }

        protected override void OnTick()
        {
            if (_lateExit)
            {
                ExitProcess();
                return;
            }

            _timer -= Time.deltaTime;

            // Non-player users finish at once; players first go through the action animation,
            // which later queues the exit.
            if (!(_timer <= 0)) return;
            
            if (User is IWorkStationUserPlayerManager player)
            {
                _playerUser = player;
                _isObjectCreated = false;
                PlayPlayerActionAnimation();
            }
            else
            {
                ExitProcess();
            }
        }

        private void PlayPlayerActionAnimation()
        {
            IAnimatorObjectManager animatorManager = _playerUser.StageAnimatorManager;
            ItemCategorySO currentCategory = _cacheScheme.ItemScheme.Data.Category;

            _currentAnimation = null;

            // Categories are tried in the order one-handed, two-handed, bow, arrows. The first
            // match picks both the animation and the group the result is attached to, and a null
            // category set is skipped.
            if (_config.OneHandedCategories != null && _config.OneHandedCategories.CheckCategory(currentCategory))
            {
                _currentAnimation = _config.AnimationOneHanded;
                _currentGroup = _data.OneHandedGroup;
            }
            else if (_config.TwoHandedCategories != null && _config.TwoHandedCategories.CheckCategory(currentCategory))
            {
                _currentAnimation = _config.AnimationTwoHanded;
                _currentGroup = _data.TwoHandedGroup;
            }
            else if (_config.BowsCategories != null && _config.BowsCategories.CheckCategory(currentCategory))
            {
                _currentAnimation = _config.AnimationBow;
                _currentGroup = _data.BowGroup;
            }
            else if (_config.ArrowsCategories != null && _config.ArrowsCategories.CheckCategory(currentCategory))
            {
                _currentAnimation = _config.AnimationArrows;
                _currentGroup = _data.ArrowsGroup;
            }
            
            // Without an animation or animator, both handlers are called by hand with empty names,
            // so the exit is still queued and the result is still created.
            if (_currentAnimation == null || animatorManager == null)
            {
                AnimationEndedHandler("");
                AnimationEventHandler("");
                return;
            }
            
            _currentGroup.gameObject.SetActive(true);
            
            animatorManager.OnAnimationEnded += AnimationEndedHandler;
            animatorManager.Events.OnAnimationEvent += AnimationEventHandler;
            animatorManager.Play(_currentAnimation);
            
            // IsProcessing stays false while the animation plays and is set back to true in
            // AnimationEndedHandler.
            IsProcessing = false;
        }

        private void AnimationEndedHandler(string p_animationName)
        {
            // An empty name skips the check so the manual call works; ends of other animations are
            // ignored.
            if (p_animationName.Length > 0 && p_animationName != _currentAnimation.Animation.name)
                return;
            
            IAnimatorObjectManager animatorManager = _playerUser.StageAnimatorManager;
            if (animatorManager is not null)
            {
                animatorManager.OnAnimationEnded -= AnimationEndedHandler;
            }
            
            _lateExit = true;
            IsProcessing = true;
        }

        private void AnimationEventHandler(string p_animationEvent)
        {
            // The first event creates the result; the next one unsubscribes and detaches the
            // pickable from the group, keeping its world position.
            if (_isObjectCreated == false)
            {
                _isObjectCreated = true;
                
                if (_cacheScheme.IsAddedAsPrefab == true)
                    CreatePickable(_currentGroup);
                else
                    CreateItem();
                
                return;
            }
            
            IAnimatorObjectManager animatorManager = _playerUser.StageAnimatorManager;
            if (animatorManager is not null)
            {
                animatorManager.Events.OnAnimationEvent -= AnimationEventHandler;
            }
           
            if(_pickable is not null)
                _pickable.Container.GameObject.transform.SetParent(null, true);
        }
        
        private void CreatePickable(Transform p_parentGroup)
        {
            // Get pickable scene manager for creation
            IPickableSceneManager manager = Container.Scene.GetElement<IPickableSceneManager>();
            
            // An override prefab takes precedence over the item scheme's own pickable.
            if(_cacheScheme.OverridePrefab != null)
                _pickable = manager.CreatePickable(_cacheScheme.OverridePrefab);
            else
                _pickable = manager.CreatePickable(_cacheScheme.ItemScheme);
            
            // Falls back to putting the item straight into the inventory when no pickable can be
            // made.
            if(_pickable is null)
            {
                CreateItem();
                Debug.Log($"Added {_cacheScheme.ItemScheme.Data.Name} since it has no pickable scheme assigned.");
                return;
            }

            _pickable.SetAmount(_cacheScheme.Amount);
            // Modifiers for a pickable result are applied in PickablePickedHandler once it is
            // picked up, not here.
            _pickable.OnPicked += PickablePickedHandler;

            _pickable.Container.GameObject.transform.parent = p_parentGroup;
            _pickable.Container.GameObject.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
            
            _pickable.ForceDestroyAfterPickup = true;
        }

        private void CreateItem()
        {
            // Builds a new instance from the scheme's item ID with a fresh GUID, applies
            // modifiers, then adds the scheme amount to the inventory taken from the user in
            // OnProcess.
            UlongID itemID = new UlongID(_cacheScheme.ItemScheme.ElementID.Value);
            Item item = _itemsDatabase.CreateEntityInstance(Container.Scene, itemID, Guid.NewGuid().ToString());
            
            HandleArmorOrShieldItem(item);
            HandleBlacksmithToolItem(item);
            
            _playerInventoryManager.Add(item, _cacheScheme.Amount);
        }
        
        private void PickablePickedHandler(IPickableObjectManager p_pickable, ItemStack p_itemStack)
        {
            Item item = p_itemStack.Item;
            
            HandleArmorOrShieldItem(item);
            HandleBlacksmithToolItem(item);

            _pickable = null;
        }
        
        private void HandleArmorOrShieldItem(Item p_item)
        {
            // Only items in the scene config's armor or shield categories are modified.
            if (p_item.ItemCategory != _productionManager.Config.ArmorsCategory &&
                p_item.ItemCategory != _productionManager.Config.ShieldsCategory)
                return;

            float modifierValue = _productionManager.GetArmorsAndShieldsStatisticsModifier();
            
            AddDurabilityModifierToItem(p_item, modifierValue);
            AddStatisticModifierToItem(p_item, new UintID(196647u), modifierValue);
        }

        private void HandleBlacksmithToolItem(Item p_item)
        {
            // Applies to every result of a tool assembly stage, whatever the item's category.
            if(_config.AssemblyType != ToolAssemblyType.ToolAssembly)
                return;

            float modifierValue = _productionManager.GetToolsDurabilityModifier();
            
            AddDurabilityModifierToItem(p_item, modifierValue);
            AddStatisticModifierToItem(p_item, new UintID(196634u), modifierValue);
            AddStatisticModifierToItem(p_item, new UintID(196648u), modifierValue);
        }

        /// <summary>
        /// Scales both durabilities and floors them; max 150 and current 120 with a modifier of 1.2
        /// give 180 and 144.
        /// </summary>
        private void AddDurabilityModifierToItem(Item p_item, float p_modifierValue)
        {
            var durableItem = p_item as IDurableItem;
            
            float maxDurability = durableItem.MaxDurability * p_modifierValue;
            float durability = durableItem.Durability * p_modifierValue;
            
            durableItem.SetMaxDurability((ushort)Mathf.FloorToInt(maxDurability));
            durableItem.SetDurability(Mathf.Floor(durability));
        }

        private void AddStatisticModifierToItem(Item p_item, UintID p_statisticID, float p_modifierValue)
        {
            // The modifier is stored times 100, so 1.2 becomes 120; items that are neither tool
            // nor cloth items get no statistic change.
            var statModifier = new StatisticModifier(p_modifierValue * 100f, true);
            
            if(p_item is ToolItem toolItem)
                toolItem.AddStatisticModifierValue(p_statisticID, statModifier);
            
            if(p_item is ClothItem clothItem)
                clothItem.AddStatisticModifierValue(p_statisticID, statModifier);
        }
        
        /// <summary>
        /// Materials are removed only after the full check passes, and the scheme is then cached
        /// for OnProcess and the animation steps.
        /// </summary>
        internal bool CreateTransaction(ToolAssemblySchemeSO p_scheme)
        {
            if (!CheckResourcesAvailability(p_scheme))
                return false;
            
            IInventoryObjectManager inventory = _interaction.Instigator.Container.GetElement<IInventoryObjectManager>();
            
            foreach (var item in p_scheme.NeededMaterials)
            {
                inventory.Remove(item.ItemReference);
            }

            _cacheScheme = p_scheme;
            
            return true;
        }

        /// <summary>
        /// Sums all stacks of each needed item and fails on the first item whose total is below its
        /// required amount, so stacks of 3 and 2 cover 5 but not 6; an empty material list passes.
        /// </summary>
        internal bool CheckResourcesAvailability(ToolAssemblySchemeSO p_scheme)
        {
            IInventoryObjectManager inventory = _interaction.Instigator.Container.GetElement<IInventoryObjectManager>();
            
            foreach (var item in p_scheme.NeededMaterials)
            {
                UlongID itemID = new UlongID(item.ItemReference.ItemScheme.ElementID.Value);
                ItemStack[] stacks = inventory.GetStacks(itemID);

                int resourcesCount = 0;
                
                foreach (var stack in stacks)
                {
                    resourcesCount += stack.Amount;
                }

                if (resourcesCount < item.ItemReference.GetAmount())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
