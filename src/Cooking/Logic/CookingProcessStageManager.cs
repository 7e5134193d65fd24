/*
 * Runs a cooking station where each started recipe becomes its own CookingProcessSlotController,
 * so several recipes can cook side by side instead of using the base class's single timed process.
 * ProcessRecipe consumes the ingredients at once and adds a slot. TakeFromSlot removes a slot and,
 * depending on its status, returns ingredients, the product or the burned product to the
 * interacting character's inventory. Fuel lives in one WorkStationFuelController that slots are
 * built on when the definition enables fuel. Save writes one runtime register per slot plus one
 * for fuel and stores their GUIDs, and Load rebuilds slots from those registers through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Cooking.Logic
{
    public class CookingProcessStageManager : CookingStageManager,
        IWorkStationStageFuelable,
        ISavableObjectManager
    {
        protected readonly ISceneAudioManager _audioManager;

        private readonly CookingProcessStageDefinition _processStageDefinition;
        /// <summary>
        /// Slots that are cooking or waiting to be taken. ProcessRecipe and Load add to it, only
        /// TakeFromSlot removes from it, and Save indexes into it.
        /// </summary>
        private readonly List<CookingProcessSlotController> _processingSlots;
        private readonly IDateTimeSceneManager _dateTimeManager;
        
        public CookingProcessStageDefinition ProcessStageDefinition => _processStageDefinition;
        /// <summary>
        /// Created once in the constructor and shared by every fueled slot, including slots rebuilt
        /// by Load.
        /// </summary>
        public WorkStationFuelController FuelController { get; }
        
        /// <summary>
        /// Passed to the fuel controller's constructor.
        /// </summary>
        public bool AlwaysUseFuel => true;

        /// <summary>
        /// Fixed identifier of this manager's save register.
        /// </summary>
        public string SaveRegisterID => "9f861065-6d18-4045-b47c-bac9448d8985";
        public bool CanSaveObject => true;
        
        internal List<CookingProcessSlotController> ProcessingSlots => _processingSlots;
        /// <summary>
        /// Raised by TakeFromSlot with the scheme that was put into the inventory, for BURNING and
        /// FINISHED slots only.
        /// </summary>
        public event Action<ItemSchemeSO> OnPickCooked;

        public CookingProcessStageManager(
            IObjectContainer p_container, 
            CookingProcessStageDefinition p_definition, 
            WorkStationStageData p_stageData) 
        : base(p_container, p_definition, p_stageData)
        {
            _processStageDefinition = p_definition;
            _dateTimeManager = Container.Scene.GetElement<IDateTimeSceneManager>(true);
            _audioManager = Container.Scene.GetElement<ISceneAudioManager>(true);
            _processingSlots = new List<CookingProcessSlotController>();
            // Uses the first WorkStationFuelResourceDatabaseSO in the project databases, with the
            // definition's burn-time multiplier.
            FuelController = new WorkStationFuelController(Container.Scene.Project.Databases.GetDatabasesOfType<WorkStationFuelResourceDatabaseSO>(true)[0], _dateTimeManager, _processStageDefinition.Fuel.BurnTimeMultiplier, AlwaysUseFuel);

            // Keeps the interaction open and marks the stage as processing from the start, because
            // cooking happens in slots rather than in one base-class process.
            _autoExitInteraction = false;
            IsProcessing = true;
        }
        
        protected override void OnDisposed()
        {
            FuelController.OnDisposed();
        }

        #region Logic-Implementation

        /// <summary>
        /// These four overrides are left empty so the base per-frame timer, reset and
        /// break-on-leave logic never runs. Slots are timed by the fuel controller or date-time
        /// manager they are built with and keep cooking after the player leaves.
        /// </summary>
        protected override void OnTick()
        {
        }

        protected override void OnBreakProcess()
        {
        }

        protected override void OnExitProcess()
        {
        }

        protected override void OnEndInteract()
        {
        }
        
        #endregion

        /// <summary>
        /// Unlike the base class, which removes ingredients only when cooking finishes, this
        /// removes them before the slot exists and does not call Process.
        /// </summary>
        internal override void ProcessRecipe(CookingRecipeSO p_recipe,
            List<CookingRecipeSO.InterchangeableIngredient> p_ingredients)
        {
            RemoveIngredients(p_ingredients);
            
            // With fuel enabled the slot is timed through FuelController, otherwise it uses the
            // date-time manager directly.
            CookingProcessSlotController slotController = _processStageDefinition.Fuel.Enabled
                ? new CookingProcessSlotController(FuelController, Container.Scene, p_recipe, p_ingredients, false)
                : new CookingProcessSlotController(_dateTimeManager, Container.Scene, p_recipe, p_ingredients, false);

            // The membership check makes a slot that was already taken (and removed from the list)
            // stop counting as cooked. PublishOnCooked raises OnSchemeCrafted, which
            // PrepareAnyFoodQuestNode counts.
            slotController.OnCooked += p_slot => { if (_processingSlots.Contains(p_slot)) PublishOnCooked(p_slot.Recipe); };
            
            _processingSlots.Add(slotController);
        }
        
        /// <summary>
        /// Needs an active interaction, because items go to the instigator's inventory. The slot is
        /// removed before the switch, so any later OnCooked from it is ignored.
        /// </summary>
        internal void TakeFromSlot(CookingProcessSlotController p_slotController)
        {
            IInventoryObjectManager inventory = _interaction.Instigator.Container.GetElement<IInventoryObjectManager>(true);
            _processingSlots.Remove(p_slotController);

            switch (p_slotController.ProcessingStatus)
            {
                // Cooking is not done, so the ingredients go back. Water is poured back into
                // containers, other items are re-added by count, and OnPickCooked is not raised.
                case CookingProcessSlotController.Status.PROCESSING:
                    foreach (KeyValuePair<ItemSchemeSO, int> pair in p_slotController.Ingredients)
                    {
                        if (pair.Key.IsWaterScheme())
                        {
                            FillBackWaterItems(inventory, pair.Key, pair.Value);
                        }
                        else
                        {
                            inventory.Add(pair.Key, "", pair.Value);
                        }
                    }

                    break;

                // BURNING hands out Product and FINISHED hands out BurnedProduct. Both use
                // Recipe.Amount and raise OnPickCooked with that scheme.
                case CookingProcessSlotController.Status.BURNING:
                    inventory.Add(p_slotController.Product, "", p_slotController.Recipe.Amount);
                    OnPickCooked?.Invoke(p_slotController.Product);
                    return;
                
                case CookingProcessSlotController.Status.FINISHED:
                    inventory.Add(p_slotController.BurnedProduct, "", p_slotController.Recipe.Amount);
                    OnPickCooked?.Invoke(p_slotController.BurnedProduct);
                    break;
            }
        }

        /// <summary>
        /// Returns p_value units of water to the inventory's containers of this scheme in up to
        /// three steps, explained at each step below.
        /// </summary>
        private void FillBackWaterItems(IInventoryObjectManager p_inventory, ItemSchemeSO p_waterScheme, int p_value)
        {
            ItemStack[] stacks = p_inventory.GetStacks(p_waterScheme);

            List<BufferItem> targets = new List<BufferItem>();
            
            foreach (ItemStack stack in stacks)
            {
                BufferItem item = (BufferItem)stack.Item;

                // Containers without durability are logged and left out entirely.
                if (!item.UsableData.Durability.HasValue)
                {
                    UnityEngine.Debug.LogError($"Water item with ID {item.ID.ToHex()} doesnt have durability");
                    continue;
                }
                
                // First, if one container's free room (Durability minus UsageValue, rounded)
                // equals the amount exactly, only that container is filled. For example, 3/10 used
                // and 7 returned fills it to 10.
                if (UnityEngine.Mathf.RoundToInt((float)(item.UsableData.Durability - item.UsageValue)) ==
                    p_value)
                {
                    item.UsageValue += p_value;
                    return;
                }
                
                targets.Add(item);
            }
            
            // Otherwise the fullest containers are filled first. For example, returning 5 into
            // containers at 7/10 and 6/10 gives 3 to the first and 2 to the second; once p_value
            // is 0, the later steps add nothing.
            foreach (BufferItem item in targets.OrderByDescending(item => item.UsageValue))
            {
                int minVolume = Math.Min(UnityEngine.Mathf.RoundToInt((float)(item.UsableData.Durability - item.UsageValue)), p_value);
                item.UsageValue += minVolume;
                p_value -= minVolume;
            }

            if (p_value <= 0)
            {
                return;
            }
            
            // Any remainder turns one empty waterskin into a new water item holding that
            // remainder. If there is no waterskin, the remainder is not returned.
            ItemStack fillBackStack = p_inventory.GetStack(WATERSKIN_ITEM_ID, "");

            if (fillBackStack != null)
            {
                p_inventory.Remove(fillBackStack.Item, 1);

                Item newItem = p_waterScheme.CreateEntityInstance(Container.Scene);
                ((BufferItem)newItem).UsageValue = p_value;
                p_inventory.Add(newItem, 1);
            }
        }
        
        /// <summary>
        /// Gives back the whole fuel stack as its resource's item scheme and then clears the slot.
        /// Does nothing when the slot is empty.
        /// </summary>
        internal void TakeFuelFromSlot()
        {
            if (FuelController.FuelSlot.IsEmpty)
            {
                return;
            }
            
            IInventoryObjectManager inventory = _interaction.Instigator.Container.GetElement<IInventoryObjectManager>(true);
            inventory.Add(FuelController.FuelSlot.Resource.ItemScheme, "", FuelController.FuelSlot.Amount);
            FuelController.FuelSlot.Clear();
        }
        
        /// <summary>
        /// Clears earlier runtime registers, then creates one register per slot under the slot
        /// controller's register definition, plus one fuel register.
        /// </summary>
        public void Save(ISaveRegisterController p_register)
        {
            RegisterDefinitionSO definition = Container.Scene.Project.GetElement<ISaveProjectManager>(true).SaveElementsDatabase.GuidToRegister[new Guid(CookingProcessSlotController.SAVE_REGISTER_ID)];
            p_register.RemoveAllRuntimeElements();

            List<Guid> registerIDs = new List<Guid>();
            
            for (int i = 0; i < _processingSlots.Count; i++)
            {
                Guid cookingRegisterID = p_register.CreateRuntimeRegister(definition);
                // Copied into a local because a lambda that captured the loop variable i would see
                // its final value, not its value for this pass.
                int index = i;
                p_register.SubscribeRuntimeRegisterSaveCallback(cookingRegisterID,
                    register => { _processingSlots[index].Save(register); });
                
                registerIDs.Add(cookingRegisterID);
            }
            
            Guid fuelRegisterID = p_register.CreateRuntimeRegister(WorkStationFuelController.SAVE_REGISTER_ID);
            p_register.SubscribeRuntimeRegisterSaveCallback(fuelRegisterID,
                    FuelController.Save);
            
            // Slot register GUIDs go under key 0 and the fuel GUID under the default key. Load
            // reads them back the same way.
            p_register.SetValue(0, registerIDs.ToArray());
            p_register.SetValue(fuelRegisterID);
        }

        public void Load(ILoadRegisterController p_register)
        {
            // Each stored slot register gets a load callback that rebuilds the slot on
            // FuelController and the scene.
            Guid[] cookingRegisterIDs = p_register.GetValue<Guid[]>(0);
            Guid fuelRegisterID = p_register.GetValue<Guid>();
            
            p_register.SubscribeRuntimeRegisterLoadCallback(fuelRegisterID,
                FuelController.Load);

            foreach (Guid cookingRegisterID in cookingRegisterIDs)
            {
                p_register.SubscribeRuntimeRegisterLoadCallback(cookingRegisterID, register =>
                {
                    CookingProcessSlotController slot = CookingProcessSlotController.CreateAndLoad(register, FuelController, Container.Scene);

                    // When CreateAndLoad returns null, nothing is added for that register.
                    if (slot != null)
                    {
                        // Same membership-guarded cooked handler as in ProcessRecipe.
                        slot.OnCooked += p_slot => { if (_processingSlots.Contains(p_slot)) PublishOnCooked(p_slot.Recipe); };
                        _processingSlots.Add(slot);
                    }
                });
            }
        }
    }
}
