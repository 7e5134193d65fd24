/*
 * Tracks one cooking job in a work station slot. It runs a processing countdown and an optional
 * burn countdown, using either the scene's game-time timers or the station's fuel timers. As those
 * timers finish, the status moves from PROCESSING to BURNING to FINISHED, and listeners hear of
 * each change through OnCooked and OnChangedStatus. Save writes the status, recipe, ingredients
 * and UI index to fixed keys and gives each running timer its own runtime register. CreateAndLoad
 * reads these back, builds the slot without starting fresh timers, and reattaches the restored
 * timers through load callbacks.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Save.Utility;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
#endregion

namespace ElleLia.VF.Production.Cooking.Logic
{
    internal class CookingProcessSlotController
    {
        private const int BURNED_FOOD_ID = 393464;
        private readonly ItemSchemeSO _defaultBurnedFood;
        private readonly IDateTimeSceneManager _dateTimeSceneManager;
        private readonly WorkStationFuelController _fuelController;
        private readonly CookingRecipeSO _recipe;
        /// <summary>
        /// Chooses which timer pair the slot uses: fuel timers when true, scene timers when false.
        /// Only the constructor sets it.
        /// </summary>
        private readonly bool _useFuel;
        /// <summary>
        /// For any slot, only the timer pair that matches _useFuel is ever assigned; the other pair
        /// stays null.
        /// </summary>
        private Timer _burnTimer;
        private FuelControllerTimer _burnFuelTimer;
        private ItemSchemeSO _burnedProduct;
        private Status _status;
        private Timer _processTimer;

        private FuelControllerTimer _processFuelTimer;

        /// <summary>
        /// Game-time variant: timers come from the scene's date-time manager and _fuelController
        /// stays null. Passing p_ignoreInitialize as true skips timer creation, which CreateAndLoad
        /// relies on so it can restore saved timers instead.
        /// </summary>
        internal CookingProcessSlotController(IDateTimeSceneManager p_dateTimeSceneManager,
            ISceneContainer p_container,
            CookingRecipeSO p_recipe,
            List<CookingRecipeSO.InterchangeableIngredient> p_ingredients, bool p_ignoreInitialize = false)
        {
            _defaultBurnedFood = p_container.Project.Databases.GetDatabaseElement<ItemSchemeSO>(BURNED_FOOD_ID);
            _dateTimeSceneManager = p_dateTimeSceneManager;
            _recipe = p_recipe;
            // ToDictionary keys on the item, so two entries with the same item throw an
            // ArgumentException.
            Ingredients = p_ingredients.ToDictionary(ingredient => ingredient.Item, ingredient => ingredient.Count);
            _useFuel = false;
            // Recipes without a custom burned product fall back to the item looked up by
            // BURNED_FOOD_ID.
            _burnedProduct = _recipe.UseCustomBurnedProduct ? _recipe.BurnedProduct : _defaultBurnedFood;
            if (p_ignoreInitialize == false) Initialize();
        }

        /// <summary>
        /// Fuel variant: timers come from the station's fuel controller, and _dateTimeSceneManager
        /// stays null.
        /// </summary>
        internal CookingProcessSlotController(WorkStationFuelController p_fuelController, ISceneContainer p_container,
            CookingRecipeSO p_recipe, List<CookingRecipeSO.InterchangeableIngredient> p_ingredients, bool p_ignoreInitialize = false)
        {
            _defaultBurnedFood = p_container.Project.Databases.GetDatabaseElement<ItemSchemeSO>(BURNED_FOOD_ID);
            _fuelController = p_fuelController;
            _recipe = p_recipe;
            Ingredients = p_ingredients.ToDictionary(ingredient => ingredient.Item, ingredient => ingredient.Count);
            _useFuel = true;
            _burnedProduct = _recipe.UseCustomBurnedProduct ? _recipe.BurnedProduct : _defaultBurnedFood;
            if (p_ignoreInitialize == false) Initialize();
        }

        internal CookingRecipeSO Recipe => _recipe;

        internal ItemSchemeSO Product => _recipe.Product;

        internal ItemSchemeSO BurnedProduct => _burnedProduct;

        internal Status ProcessingStatus => _status;

        internal Dictionary<ItemSchemeSO, int> Ingredients { get; }

        /// <summary>
        ///     Slot index in UI (starts at zero)
        /// </summary>
        internal int UiSlotIndex { get; set; }

        internal event Action<CookingProcessSlotController> OnChangedStatus;
        internal event Action<CookingProcessSlotController> OnCooked;

        /// <summary>
        /// Returns the progress of whichever timer is still running, checking processing before
        /// burning. For example, once processing has finished while the burn timer still runs, the
        /// burn timer's progress is returned. When both timers are done, or neither exists, the
        /// result is 0.
        /// </summary>
        public float GetProgress()
        {
            if (_useFuel)
            {
                if (_processFuelTimer != null && _processFuelTimer.IsDone == false)
                    return _processFuelTimer.GetProgress();
                if (_burnFuelTimer != null && _burnFuelTimer.IsDone == false) return _burnFuelTimer.GetProgress();
            }
            else
            {
                if (_processTimer != null && _processTimer.IsCompleted == false) return _processTimer.GetProgress();
                if (_burnTimer != null && _burnTimer.IsCompleted == false) return _burnTimer.GetProgress();
            }

            return 0;
        }

        /// <summary>
        /// Sets PROCESSING and starts the timers; from then on, each timer's finish event drives
        /// the status forward.
        /// </summary>
        private void Initialize()
        {
            _status = Status.PROCESSING;

            if (_useFuel)
            {
                // A burn time of zero or less creates no burn timer, so after processing the
                // status stays BURNING and never reaches FINISHED.
                if (_recipe.TimeToBurn.TotalMinutes > 0)
                {
                    // The burn timer receives the processing time as its second argument alongside
                    // its own duration; the process timer below passes 0 there.
                    _burnFuelTimer = _fuelController.CreateTimer(_recipe.TimeToBurn.TotalMinutes, _recipe.TimeToProcess.TotalMinutes);
                    _burnFuelTimer.OnFinish += OnBurned;
                }
                
                _processFuelTimer = _fuelController.CreateTimer(_recipe.TimeToProcess.TotalMinutes, 0);
                _processFuelTimer.OnFinish += OnProcessed;
            }
            else
            {
                if (_recipe.TimeToBurn.TotalMinutes > 0)
                {
                    _burnTimer = _dateTimeSceneManager.CreateTimer(_recipe.TimeToBurn.TotalMinutes, this,
                        _recipe.TimeToProcess.TotalMinutes);
                    _burnTimer.OnComplete += OnBurned;
                }
                
                _processTimer = _dateTimeSceneManager.CreateTimer(_recipe.TimeToProcess.TotalMinutes, this);
                _processTimer.OnComplete += OnProcessed;
            }

            OnChangedStatus?.Invoke(this);
        }

        /// <summary>
        /// Processing is done, so OnCooked fires before the status event, and the slot now counts
        /// down toward burning.
        /// </summary>
        private void OnProcessed()
        {
            _status = Status.BURNING;
            OnCooked?.Invoke(this);
            OnChangedStatus?.Invoke(this);
        }

        private void OnBurned()
        {
            _status = Status.FINISHED;
            OnChangedStatus?.Invoke(this);
        }


        #region === SAVE ===

        public static string SAVE_REGISTER_ID = "bba0fadb-996a-4323-afda-9e32ceeb9e9c";

        /// <summary>
        /// Stored as its int value at save key 2, so the order of these members must stay fixed for
        /// existing saves to load correctly.
        /// </summary>
        internal enum Status
        {
            PROCESSING,
            BURNING,
            FINISHED
        }

        /// <summary>
        /// Writes seven keys: 0 the fuel flag, 1 the recipe ID, 2 the status, 3 and 4 the runtime
        /// register Guids of the processing and burning timers, 5 the ingredients as element ID to
        /// count, and 6 the UI slot index. A Guid left as Guid.Empty marks a timer that was absent
        /// or already finished, and CreateAndLoad then skips restoring it.
        /// </summary>
        public void Save(ISaveRegisterController p_register)
        {
            var processingTimerRuntimeRegister = Guid.Empty;
            var burningTimerRuntimeRegister = Guid.Empty;

            // Clears runtime registers left from earlier saves before new ones are created for the
            // running timers.
            p_register.RemoveAllRuntimeElements();

            if (_processFuelTimer != null && _processFuelTimer.IsDone == false)
            {
                processingTimerRuntimeRegister = p_register.CreateRuntimeRegister(FuelControllerTimer.SAVE_REGISTER_ID);
                // The timer writes its own state when the register invokes this callback.
                p_register.SubscribeRuntimeRegisterSaveCallback(processingTimerRuntimeRegister, register =>
                {
                    // processed timer save
                    _processFuelTimer.Save(register);
                });
            }

            if (_burnFuelTimer != null && _burnFuelTimer.IsDone == false)
            {
                burningTimerRuntimeRegister = p_register.CreateRuntimeRegister(FuelControllerTimer.SAVE_REGISTER_ID);
                p_register.SubscribeRuntimeRegisterSaveCallback(burningTimerRuntimeRegister, register =>
                {
                    // burned timer save
                    _burnFuelTimer.Save(register);
                });
            }
            
            // Only one pair of these blocks, fuel or scene, finds any timers, because a slot
            // creates only one kind.
            if (_processTimer != null && _processTimer.IsCompleted == false)
            {
                processingTimerRuntimeRegister = p_register.CreateRuntimeRegister(Timer.SAVE_REGISTER_ID);
                p_register.SubscribeRuntimeRegisterSaveCallback(processingTimerRuntimeRegister, register =>
                {
                    // processed timer save
                    _processTimer.Save(register);
                });
            }

            if (_burnTimer != null && _burnTimer.IsCompleted == false)
            {
                burningTimerRuntimeRegister = p_register.CreateRuntimeRegister(Timer.SAVE_REGISTER_ID);
                p_register.SubscribeRuntimeRegisterSaveCallback(burningTimerRuntimeRegister, register =>
                {
                    // burned timer save
                    _burnTimer.Save(register);
                });
            }
            
            p_register.SetValue(0u, _useFuel);
            p_register.SetValue(1u, _recipe.ElementID);
            p_register.SetValue(2u, (int)_status);
            p_register.SetValue(3u, processingTimerRuntimeRegister);
            p_register.SetValue(4u, burningTimerRuntimeRegister);
            p_register.SetValue(5u, SaveUtility.ConvertDictionary(Ingredients, item => item.ElementID, count => count));
            p_register.SetValue(6u, UiSlotIndex);
        }

        /// <summary>
        /// Reverses Save by reading the same keys and building the slot with initialization
        /// skipped, so no fresh timers start. Logs an error and returns null when the stored ID
        /// does not resolve to a CookingRecipeSO.
        /// </summary>
        public static CookingProcessSlotController CreateAndLoad(ILoadRegisterController p_register,
            WorkStationFuelController p_fuelController, ISceneContainer p_container)
        {
            CookingProcessSlotController newSlot;
            
            var usesFuelSystem = p_register.GetValue<bool>(0u);
            var recipeId = p_register.GetValue<UintID>(1u);
            var status = (Status)p_register.GetValue<int>(2u);
            var processingTimerRuntimeRegister = p_register.GetValue<Guid>(3u);
            var burningTimerRuntimeRegister = p_register.GetValue<Guid>(4u);
            var ingredients = p_register.GetValue<Dictionary<UintID, int>>(5u);
            var slotIndex = p_register.GetValue<int>(6u);
            
            // Rebuilds the ingredient entries by looking up each saved element ID in the project
            // databases.
            var ingredientsData = new List<CookingRecipeSO.InterchangeableIngredient>(ingredients.Count);
            foreach (var ingredient in ingredients)
            {
                var newIngredientData = new CookingRecipeSO.InterchangeableIngredient
                {
                    Item = p_container.Project.Databases.GetDatabaseElement<ItemSchemeSO>(ingredient.Key),
                    Count = ingredient.Value
                };
                ingredientsData.Add(newIngredientData);
            }
            
            var recipe = p_container.Project.Databases.GetDatabaseElement<WorkStationItemSchemeSO>(recipeId) as CookingRecipeSO;

            var timeManager = p_container.GetElement<IDateTimeSceneManager>();
            
            if (recipe == null)
            {
                Debug.LogError("Recipe with ID " + recipeId.ToHex() + " is not cooking recipe!!");
                return null;
            }

            if (usesFuelSystem)
            {
                newSlot = new CookingProcessSlotController(p_fuelController, p_container, recipe, ingredientsData, true);

                // The timer is rebuilt inside the register's load callback and its finish handler
                // is reattached there, because the constructor ran without Initialize.
                if (processingTimerRuntimeRegister != Guid.Empty)
                {
                    p_register.SubscribeRuntimeRegisterLoadCallback(processingTimerRuntimeRegister,
                        register =>
                        {
                            newSlot._processFuelTimer = FuelControllerTimer.CreateAndLoad(register, p_fuelController, timeManager);
                            newSlot._processFuelTimer.OnFinish += newSlot.OnProcessed;
                        });
                }
                
                if (burningTimerRuntimeRegister != Guid.Empty)
                {
                    p_register.SubscribeRuntimeRegisterLoadCallback(burningTimerRuntimeRegister,
                        register =>
                        {
                            newSlot._burnFuelTimer = FuelControllerTimer.CreateAndLoad(register, p_fuelController, timeManager);
                            newSlot._burnFuelTimer.OnFinish += newSlot.OnBurned;
                        });
                }
            }
            else
            {
                // Scene-timer slots take the date-time manager from the container rather than from
                // a parameter.
                newSlot = new CookingProcessSlotController(timeManager, p_container, recipe, ingredientsData, true);

                if (processingTimerRuntimeRegister != Guid.Empty)
                {
                    p_register.SubscribeRuntimeRegisterLoadCallback(processingTimerRuntimeRegister,
                        register =>
                        {
                            newSlot._processTimer = Timer.LoadAndCreate(register, newSlot, p_container);
                            newSlot._processTimer.OnComplete += newSlot.OnProcessed;
                        });
                }
                
                if (burningTimerRuntimeRegister != Guid.Empty)
                {
                    p_register.SubscribeRuntimeRegisterLoadCallback(burningTimerRuntimeRegister,
                        register =>
                        {
                            newSlot._burnTimer = Timer.LoadAndCreate(register, newSlot, p_container);
                            newSlot._burnTimer.OnComplete += newSlot.OnBurned;
                        });
                }
            }
            
            // Status comes from the save rather than from Initialize, so a slot saved while
            // BURNING resumes as BURNING.
            newSlot._status = status;
            newSlot.UiSlotIndex = slotIndex;
            
            return newSlot;
        }

        #endregion
    }
}
