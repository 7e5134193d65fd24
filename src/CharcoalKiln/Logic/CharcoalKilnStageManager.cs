/*
 * Runs a charcoal kiln stage as a set of slots, each of which takes one large resource and turns
 * it into a product after a game-time delay. The player's command index selects either putting the
 * held resource into the first free slot or taking every finished product, and the OnStarting
 * check refuses either command when it cannot succeed. Putting a resource schedules a date-time
 * timer whose callback marks the slot finished. The fire effect runs from the first put until
 * every slot is empty or finished. Slot state, the processing flag and finish minutes are saved
 * and restored, and timers are recreated for slots still working.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Production.CharcoalKiln.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.CharcoalKiln.Logic
{

    public class CharcoalKilnStageManager : WorkStationStageManager, ICharcoalKilnStageManager, IInteractableObjectManager, ISavableObjectManager
    {
        #region VARIABLES
        
        private readonly CharcoalKilnStageData _data;
        private readonly IDateTimeSceneManager _dateTimeSceneManager;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// A slot is free while Item is null, working while IsWorking is set, and finished once its
        /// timer has fired.
        /// </summary>
        private readonly WorkSlot[] _slots;
        public int SlotsCount => _slots.Length;
        public event Action OnSlotsChanged;

        /// <summary>
        /// True while at least one slot has no recipe assigned.
        /// </summary>
        public bool CanAddResource => GetFirstFreeSlot() != null;

        /// <summary>
        /// Fixed key under which Save and Load store this manager's values.
        /// </summary>
        public string SaveRegisterID => "6a2ce967-f259-4592-9941-61314a0fc3f4";
        public bool CanSaveObject => true;

        #endregion PROPERTIES

        #region CONSTRUCTORS
        
        public CharcoalKilnStageManager(IObjectContainer p_container, CharcoalKilnStageData p_data, WorkStationStageData p_stageData) : 
            base(p_container, p_data.Config, p_stageData)
        {
            _data = p_data;
            // Left off because OnStartInteract ends the interaction itself after handling the
            // command.
            _autoExitInteraction = false;
            var interactionsDatabase = Container.Scene.Project.Databases.GetElement<InteractionsDatabaseSO>();
            // Definition looked up by a fixed ID in the project's interactions database.
            InteractionDefinition = interactionsDatabase.GetElementByID(458776);
            _dateTimeSceneManager = Container.Scene.GetElement<IDateTimeSceneManager>();

            // The effect starts stopped and hidden; OnProcess shows and plays it.
            _data.FireEffect.Stop();
            _data.FireEffect.gameObject.SetActive(false);
                
            // Each slot gets its own WorkSlot instance, because timer callbacks and Save hold and
            // change these objects by reference.
            _slots = new WorkSlot[_data.Config.SlotsCount];
            for (int i = 0; i < _slots.Length; i++)
            {
                _slots[i] = new WorkSlot();
            }
            
            OnStarted += _ => false;
            // Start requests pass through CanHandleInteraction, which checks the precondition of
            // the command about to run.
            OnStarting += CanHandleInteraction;
        }
     
        #endregion CONSTRUCTORS
        
        #region METHODS
        protected override void OnProcess()
        {
            _data.FireEffect.gameObject.SetActive(true);
            _data.FireEffect.Play();
        }

        protected override void OnExitProcess()
        {
            // Only stops playback; the effect object stays active until OnProcess runs again.
            _data.FireEffect.Stop();
        }

        /// <summary>
        /// Counts occupied slots, working or finished: one working and two finished slots out of
        /// four gives 3.
        /// </summary>
        internal int GetWorkingSlotsCount()
        {
            int count = 0;
            foreach (var workSlot in _slots)
            {
                if (workSlot.IsWorking || workSlot.Finished)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Counts only slots whose product is waiting to be taken.
        /// </summary>
        public int GetFinishedSlotsCount()
        {
            int count = 0;
            foreach (var workSlot in _slots)
            {
                if (workSlot.Finished)
                    count++;
            }

            return count;
        }

        protected override void OnStartInteract()
        {
            // An UNKNOWN command throws here, whereas CanHandleInteraction returns false for it.
            switch (GetInteractionType(_interaction.Instigator.Container))
            {
                case InteractionType.PUT:
                    PutResourceInteraction();
                    break;
                case InteractionType.TAKE:
                    TakeInteraction();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // The interaction is ended and listeners are notified once per command, after the
            // slots have changed.
            ExitInteraction();
            OnSlotsChanged?.Invoke();
        }

        /// <summary>
        /// Relies on CanPlayerPutResource having confirmed a free slot and a recipe for the held
        /// material; without that, the recipe or slot here would be null.
        /// </summary>
        private void PutResourceInteraction()
        {
            ILargeResourceInteractableManager largeResourceManager = GetLargeResourceInHand(_interaction.Instigator.Container, true);
            var workRecipe = GetItemByMaterial(largeResourceManager.Type);
            WorkSlot workingSlot = GetFirstFreeSlot();
            // The finish minute is absolute: current total game minutes plus ProductionTime
            // divided by the day's MinuteThreshold and rounded, so 1000 + 120 / 2 gives 1060.
            ulong time = _dateTimeSceneManager.Day.TotalGameMinutes;
            time += (ulong)Mathf.Round(workRecipe.ProductionTime / _dateTimeSceneManager.Day.MinuteThreshold);
            workingSlot.IsWorking = true;
            workingSlot.Finished = false;
            workingSlot.Item = workRecipe;
            workingSlot.FinishMinute = time;
            // The lambda captures this slot object, so the callback updates this slot whatever
            // happens to the others meanwhile.
            _dateTimeSceneManager.CreateTimer(time,  this, () => SlotFinishWorkHandler(workingSlot));
            // The resource is dropped from the hand first, then its whole game object is
            // destroyed.
            UnityEngine.Object.Destroy(largeResourceManager.Container.GameObject);

            // Only a put into an idle kiln starts processing; later puts join the fire that is
            // already running.
            if(!IsProcessing)
                Process();
        }
        
        private void TakeInteraction()
        {
            // each finished slot gives its own product
            for (int index = 0; index < _slots.Length; index++)
            {
                if (_slots[index].Finished)
                {
                    _interaction.Instigator.Container.GetElement<IInventoryObjectManager>().Add(_slots[index].Item.ItemScheme, "", _slots[index].Item.Amount);
                    // A new WorkSlot has a null Item, so this slot counts as free again.
                    _slots[index] = new WorkSlot();
                }
            }
        }

        /// <summary>
        /// Timer callback for one slot; it runs outside any interaction, so it raises
        /// OnSlotsChanged itself.
        /// </summary>
        private void SlotFinishWorkHandler(WorkSlot p_slot)
        {
            p_slot.IsWorking = false;
            p_slot.Finished = true;
            
            // Processing ends once no slot is still working: slots that are empty, finished and
            // finished end it, while any working slot keeps the fire on.
            if (_slots.All(slot => slot.Item == null || slot.Finished))
                ExitProcess();
            
            OnSlotsChanged?.Invoke();
        }

        /// <summary>
        /// Public check that the container holds a large resource with a configured recipe; false
        /// when it has no large resource manager or holds nothing.
        /// </summary>
        public bool CanPutLargeResource(IObjectContainer p_container)
        {
            var largeResourceInstigator = p_container.GetElement<ILargeResourceObjectManager>();

            if (largeResourceInstigator == null)
                return false;
            
            var resource = largeResourceInstigator.GetResource();
            return resource != null && _data.Config.Items.Any(x => x.LargeResourceMaterial == resource.Type);
        }

        /// <summary>
        /// Maps the command to its precondition; an UNKNOWN command returns false.
        /// </summary>
        private bool CanHandleInteraction(WorkStationStartingParameters p_startingParameters)
        {
            switch (GetInteractionType(p_startingParameters.Instigator))
            {
                case InteractionType.PUT:
                    return CanPlayerPutResource(p_startingParameters);
                case InteractionType.TAKE:
                    return CanPlayerTakeProduct();
            }

            return false;
        }
        
        /// <summary>
        /// Requires both a free slot and a recipe for the held resource's type, without dropping
        /// the resource.
        /// </summary>
        private bool CanPlayerPutResource(WorkStationStartingParameters p_startingParameters)
        {
            if (!CanAddResource)
                return false;
            
            var largeResourceInHand = GetLargeResourceInHand(p_startingParameters.Instigator, false);

            return largeResourceInHand != null && GetItemByMaterial(largeResourceInHand.Type) != null;
        }

        private bool CanPlayerTakeProduct()
        {
            // Take is allowed while at least one slot is finished.
            return _slots.Any(x => x.Finished);
        }
        
        /// <summary>
        /// Sums the amounts of all finished slots; the item is the scheme of the last finished slot
        /// in array order, and the result is (null, 0) when none is finished.
        /// </summary>
        public (ItemSchemeSO Item, int Amount) GetItemsToAdd()
        {
            ItemSchemeSO item = null;
            int count = 0;
            for (int index = 0; index < _slots.Length; index++)
            {
                if (_slots[index].Finished)
                {
                    item = _slots[index].Item.ItemScheme;
                    count += _slots[index].Item.Amount;
                }
            }

            return (item, count);
        }

        /// <summary>
        /// Returns the held resource; when p_dropResource is true it also drops it from the holder
        /// before returning it.
        /// </summary>
        private ILargeResourceInteractableManager GetLargeResourceInHand(IObjectContainer p_instigator, bool p_dropResource)
        {
            var objectManager = p_instigator.GetElement<ILargeResourceObjectManager>(false);
            var largeResourceManager = objectManager.GetResource();
            if (p_dropResource)
                objectManager.DropResource(largeResourceManager);
                
            return largeResourceManager;
        }

        /// <summary>
        /// Returns null when no configured recipe uses the material.
        /// </summary>
        private CharcoalKilnItemSchemeSO GetItemByMaterial(LargeResourceTypeSO p_material)
        {
            return _data.Config.Items.FirstOrDefault(x => x.LargeResourceMaterial == p_material);
        }

        private WorkSlot GetFirstFreeSlot()
        {
            return _slots.FirstOrDefault(slot => slot.Item == null);
        }

        /// <summary>
        /// Command index 0 means put and 1 means take; any other index logs an error and yields
        /// UNKNOWN.
        /// </summary>
        private InteractionType GetInteractionType(IObjectContainer p_instigator)
        {
            var interactionManager = p_instigator.GetElement<IInteractionPlayerManager>();
            switch (interactionManager.CommandIndex)
            {
                case 0:
                    return InteractionType.PUT;
                case 1:
                    return InteractionType.TAKE; 
                default:
                    Debug.LogError($"Failed to handle interaction. Command index ({interactionManager.CommandIndex}) out of range");
                    return InteractionType.UNKNOWN;
            }
        }
        #endregion METHODS

        #region INNER

        public void Save(ISaveRegisterController p_register)
        {
            // Load reads these back in the same order: the flag at key 0, then the ID, working,
            // finished and finish-minute arrays.
            p_register.SetValue(0, IsProcessing);
            // Empty slots are written as the default ID, which Load turns back into a null recipe.
            p_register.SetValue(_slots.Select(x => x.Item?.ElementID ?? default).ToArray());
            p_register.SetValue(_slots.Select(x => x.IsWorking).ToArray());
            p_register.SetValue(_slots.Select(x => x.Finished).ToArray());
            p_register.SetValue(_slots.Select(x => x.FinishMinute).ToArray());
        }

        public void Load(ILoadRegisterController p_register)
        {
            bool isProcessing = p_register.GetValue(0, IsProcessing);
            var ids = p_register.GetValue<UintID[]>();
            bool[] isWorking = p_register.GetValue<bool[]>();
            bool[] finished = p_register.GetValue<bool[]>();
            ulong[] finishTimes = p_register.GetValue<ulong[]>();

            // Restores only as many slots as both the current slot array and the saved ID array
            // hold.
            for (int i = 0; i < Math.Min(_slots.Length, ids.Length); i++)
            {
                var item = ids[i] != default ? Container.Scene.Project.Databases.GetDatabaseElement<CharcoalKilnItemSchemeSO>(ids[i]) : null;
                WorkSlot slot = _slots[i];

                slot.Item = item;
                slot.IsWorking = isWorking[i];
                slot.Finished = finished[i];
                slot.FinishMinute = finishTimes[i];
                
                // Finish minutes are absolute, so the recreated timer targets the same game minute
                // as before the save.
                if(slot.IsWorking)
                    _dateTimeSceneManager.CreateTimer(slot.FinishMinute,  this, () => SlotFinishWorkHandler(slot));
            }
            
            // Sets the flag, starts the fire directly and publishes the processing event, instead
            // of calling Process.
            if (isProcessing)
            {
                IsProcessing = true;
                OnProcess();
                PublishOnProcessing();
            }
        }
        
        private enum InteractionType
        {
            UNKNOWN,
            PUT,
            TAKE,
        }
   
        /// <summary>
        /// Mutable slot state shared by reference between the slot array, timer callbacks and Save.
        /// </summary>
        private class WorkSlot
        {
            public CharcoalKilnItemSchemeSO Item;
            public bool IsWorking;
            public bool Finished;
            public ulong FinishMinute;
        }
        #endregion INNER
    }
}
