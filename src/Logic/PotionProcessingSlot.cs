/*
 * One potion brewing slot driven by game time. SetRecipe assigns a scheme and starts a timer from
 * the date-time manager. When that timer completes, the slot is marked done. TakeFromSlot reports
 * the scheme through OnTaken and empties the slot. OnChange fires on each of these transitions so
 * the owner can react. The slot saves its scheme ID, done flag and timer, and Load restores them
 * using the scene's databases.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.DateTime.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class PotionProcessingSlot
    {
        public event Action OnChange;
        public event Action<PotionProductionSchemeSO> OnTaken;

        /// <summary>
        /// Reports 0 while no timer exists, for example on an empty slot.
        /// </summary>
        public float CompletePercent => _timer?.GetProgress() ?? 0;
        public PotionProductionSchemeSO PotionProduction { get; private set; }
        public bool IsDone { get; private set; }
        
        public bool HasProductionScheme => PotionProduction != null;
        
        private readonly IDateTimeSceneManager _dateTimeManager;
        /// <summary>
        /// Converts the scheme's production time into the timer's unit by dividing by the day's
        /// minute threshold and rounding. A time of 120 with a threshold of 2 gives 60.
        /// </summary>
        private int GameTimeProductionTime => Mathf.RoundToInt(
            PotionProduction.ProductionTime / _dateTimeManager.Day.MinuteThreshold
        );
        private Timer _timer;
        
        public const string SAVE_REGISTER_ID = "208cae11-2332-45cc-ab01-3e69e8aad797";
        
        public PotionProcessingSlot(IDateTimeSceneManager p_dateTimeManager)
        {
            _dateTimeManager = p_dateTimeManager;
        }
        
        public void SetRecipe(PotionProductionSchemeSO p_potionProduction)
        {
            PotionProduction = p_potionProduction;
            IsDone = false;
            
            // Clears the timers this slot published before creating the new one, so replacing a
            // recipe leaves no earlier timer that could complete it.
            _dateTimeManager.ClearPublisherTimers(this);
            _timer = _dateTimeManager.CreateTimer((uint)GameTimeProductionTime, this);
            _timer.OnComplete += FinishProcessHandler;
            OnChange?.Invoke();
        }
        
        public void TakeFromSlot()
        {
            // Raised before the scheme is cleared, so listeners receive the scheme being taken.
            OnTaken?.Invoke(PotionProduction);
            IsDone = false;
            PotionProduction = null;
            _timer = null;
            OnChange?.Invoke();
            _dateTimeManager.ClearPublisherTimers(this);
        }
        
        private void FinishProcessHandler()
        {
            IsDone = true;
            OnChange?.Invoke();
        }
        
        public void Save(ISaveRegisterController p_register)
        {
            p_register.RemoveAllRuntimeElements();
            var timerGuid = Guid.Empty;
            
            if (_timer != null)
            {
                timerGuid = p_register.CreateRuntimeRegister("27171bff-af47-49ff-885b-88cdc5bfcd2e");
                p_register.SubscribeRuntimeRegisterSaveCallback(timerGuid, _timer.Save);
            }
            
            // Key 0 holds the scheme's element ID, or the default ID when the slot is empty. Key 1
            // holds the done flag. Key 2 holds the timer GUID, or Guid.Empty when there is no
            // timer.
            p_register.SetValue(0u, PotionProduction?.ElementID ?? default(UintID));
            p_register.SetValue(1u, IsDone);
            p_register.SetValue(2u, timerGuid);
        }
        
        public void Load(ILoadRegisterController p_register, ISceneContainer p_container)
        {
            var elementID = p_register.GetValue<UintID>(0u);
            var isDone = p_register.GetValue<bool>(1u);
            var timerGuid = p_register.GetValue<Guid>(2u);

            IsDone = isDone;
            
            if (elementID != default(UintID))
            {
                var updatedPotionScheme = p_container.Project.Databases.GetDatabaseElement<PotionProductionSchemeSO>(elementID);
                if (updatedPotionScheme == null)
                {
                    Debug.LogError($"Failed to find potion production scheme with id {elementID.ToHex()}!");
                    // Returning here also skips restoring the timer, although IsDone has already
                    // been set.
                    return;
                }

                PotionProduction = updatedPotionScheme;
            }

            if (timerGuid != Guid.Empty)
            {
                p_register.SubscribeRuntimeRegisterLoadCallback(timerGuid,
                    (register) =>
                    {
                        _timer = Timer.LoadAndCreate(register, this, _dateTimeManager.Container);
                        _timer.OnComplete += FinishProcessHandler;
                    }
                );
            }
        }
    }
}
