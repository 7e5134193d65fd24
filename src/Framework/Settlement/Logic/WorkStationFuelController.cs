/*
 * Burns fuel units from a single-resource slot against the game clock and lends that burning time
 * to timers. Tick splits the clock minutes passed since its last call into steps that end when
 * time or the current unit runs out. Each step advances every timer, finishes the done ones, then
 * reignites or extinguishes. AddResource and AddTimer light the fire at once when nothing burns
 * but fire is needed, and each timer saves itself and registers again when loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>
    /// The fuel of a station: a slot of one fuel resource, burnt one unit at a time over game time.
    /// Timers created here only advance while fuel burns. Without AlwaysUseFuel, fuel burns only while a timer runs.
    /// The owning stage calls Tick every frame; elapsed game minutes are read from IDateTimeSceneManager.
    /// </summary>
    public class WorkStationFuelController
    {
        public const string SAVE_REGISTER_ID = "5b0c3e1f-7a0e-4c52-9d3b-2f6f1e8a4c71";

        private readonly IDateTimeSceneManager _dateTimeSceneManager;
        /// <summary>
        /// Scales each unit's BurningMinutes: a 60-minute resource with a multiplier of 1.5 burns
        /// for 90 minutes.
        /// </summary>
        private readonly float _burningTimeMultiplier;
        private readonly bool _alwaysUseFuel;
        private readonly List<FuelControllerTimer> _timers = new List<FuelControllerTimer>();

        /// <summary>
        /// These hold the minutes left of the unit in the fire and its full length; a positive left
        /// value is what IsBurning means.
        /// </summary>
        private double _burningMinutesLeft;
        private double _burningMinutesTotal;
        private ulong _lastMinute;

        public WorkStationFuelResourceDatabaseSO ResourceDatabase { get; }
        public WorkStationFuelSlot FuelSlot { get; } = new WorkStationFuelSlot();

        /// <summary>A unit of fuel went from the slot into the fire.</summary>
        public event Action<WorkStationFuelController> OnFueled;
        /// <summary>Fuel was put into the slot.</summary>
        public event Action<WorkStationFuelController> OnFuelAdded;
        /// <summary>The fire went out.</summary>
        public event Action<WorkStationFuelController> OnExtinguished;
        /// <summary>The slot became empty.</summary>
        public event Action<WorkStationFuelController> OnEmptyFuel;

        private bool IsBurning => _burningMinutesLeft > 0;
        private bool NeedsToBurn => _alwaysUseFuel || _timers.Any(x => !x.IsDone);

        public WorkStationFuelController(WorkStationFuelResourceDatabaseSO p_resourceDatabase, IDateTimeSceneManager p_dateTimeSceneManager,
            float p_burningTimeMultiplier, bool p_alwaysUseFuel = false)
        {
            ResourceDatabase = p_resourceDatabase;
            _dateTimeSceneManager = p_dateTimeSceneManager;
            _burningTimeMultiplier = p_burningTimeMultiplier;
            _alwaysUseFuel = p_alwaysUseFuel;
            // Sets the baseline so that the first Tick does not count minutes that passed before
            // the controller existed.
            _lastMinute = CurrentMinute();

            // This fires both when Ignite takes the last unit and when the slot is cleared from
            // outside.
            FuelSlot.OnCleared += () => OnEmptyFuel?.Invoke(this);
        }

        public bool HasFuel() => IsBurning || !FuelSlot.IsEmpty;

        /// <summary>What is left of the unit burning now, 0..1.</summary>
        public float GetFuelValue() => _burningMinutesTotal > 0 ? (float)(_burningMinutesLeft / _burningMinutesTotal) : 0f;

        public void AddResource(Item p_item, int p_amount)
        {
            WorkStationFuelResourceSO resource = ResourceDatabase.GetResourceByItemID(p_item.ID.GetUintID());
            if (resource == null)
            {
                Debug.LogError($"{p_item.Name} is not a fuel resource");
                return;
            }

            AddResource(resource, p_amount);
        }

        public void AddResource(WorkStationFuelResourceSO p_resource, int p_amount)
        {
            if (p_resource == null || p_amount <= 0)
            {
                return;
            }

            // The slot holds one resource at a time; a different one is accepted only after the
            // slot is empty.
            if (!FuelSlot.IsEmpty && FuelSlot.Resource != p_resource)
            {
                Debug.LogWarning($"Fuel slot holds {FuelSlot.Resource.name}, cannot add {p_resource.name}");
                return;
            }

            FuelSlot.Add(p_resource, p_amount);
            OnFuelAdded?.Invoke(this);

            // Fuel is lit only when something needs it; otherwise it waits in the slot until a
            // timer is added.
            if (!IsBurning && NeedsToBurn)
            {
                Ignite();
            }
        }

        /// <summary>A timer of p_minutes burning minutes, which starts counting after p_offset burning minutes.</summary>
        public FuelControllerTimer CreateTimer(double p_minutes, double p_offset = 0)
        {
            var timer = new FuelControllerTimer(this, p_minutes, p_offset);
            AddTimer(timer);
            return timer;
        }

        internal void AddTimer(FuelControllerTimer p_timer)
        {
            // Guards against double registration, since a loaded timer calls AddTimer itself.
            if (_timers.Contains(p_timer))
            {
                return;
            }

            _timers.Add(p_timer);
            if (!IsBurning && NeedsToBurn)
            {
                Ignite();
            }
        }

        public void Tick()
        {
            ulong now = CurrentMinute();
            // A clock that went backwards gives zero elapsed minutes; going from 100 to 130 gives
            // 30.
            double minutes = now > _lastMinute ? now - _lastMinute : 0;
            _lastMinute = now;

            while (minutes > 0 && NeedsToBurn)
            {
                // With no fuel left, the rest of the elapsed minutes are dropped. Timers do not
                // advance, and because the baseline has already moved, those minutes are not
                // counted later.
                if (!IsBurning && !Ignite())
                {
                    break;
                }

                // Steps stop at the end of the current unit. With 30 elapsed minutes and 10 left
                // in the fire, the step is 10; the next unit is then lit and the loop burns the
                // remaining 20.
                double step = Math.Min(minutes, _burningMinutesLeft);
                _burningMinutesLeft -= step;
                minutes -= step;

                foreach (var timer in _timers.ToArray())
                {
                    timer.Advance(step);
                }

                // Finishing here, inside the loop, runs OnFinish handlers before the next unit is
                // lit and removes the finished timers from the list.
                FinishDoneTimers();

                // A spent unit is replaced only while fire is still needed and fuel remains;
                // otherwise the fire goes out. A unit that still has minutes when the last timer
                // finishes is left as it is and resumes later.
                if (!IsBurning && !(NeedsToBurn && Ignite()))
                {
                    Extinguish();
                }
            }

            // This also catches timers that are done without any burning, such as a zero-minute
            // timer with no offset, when no minutes passed.
            FinishDoneTimers();
        }

        public void OnDisposed()
        {
            // Dropped timers are not finished, so their OnFinish never fires; the events also lose
            // all their subscribers.
            _timers.Clear();
            OnFueled = null;
            OnFuelAdded = null;
            OnExtinguished = null;
            OnEmptyFuel = null;
        }

        public void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, FuelSlot.Resource != null ? FuelSlot.Resource.ElementID : default);
            p_register.SetValue(1, FuelSlot.Amount);
            // Saving the unit in the fire lets a partly burnt unit resume after loading.
            p_register.SetValue(2, _burningMinutesLeft);
            p_register.SetValue(3, _burningMinutesTotal);
        }

        public void Load(ILoadRegisterController p_register)
        {
            UintID resourceID = p_register.GetValue<UintID>(0);
            int amount = p_register.GetValue<int>(1);
            _burningMinutesLeft = p_register.GetValue<double>(2);
            _burningMinutesTotal = p_register.GetValue<double>(3);
            // Resets the baseline to the clock at load time, so minutes before the load are not
            // burnt.
            _lastMinute = CurrentMinute();

            FuelSlot.Set(ResourceDatabase.GetElementByID(resourceID), amount);
        }

        private bool Ignite()
        {
            if (FuelSlot.IsEmpty)
            {
                return false;
            }

            WorkStationFuelResourceSO resource = FuelSlot.Resource;
            FuelSlot.TakeOne();
            _burningMinutesTotal = resource.BurningMinutes * _burningTimeMultiplier;
            _burningMinutesLeft = _burningMinutesTotal;
            OnFueled?.Invoke(this);

            // The slot keeps its resource until the handlers of OnFueled saw the amount reach 0.
            if (FuelSlot.Amount <= 0)
            {
                FuelSlot.Clear();
            }

            return true;
        }

        private void Extinguish()
        {
            _burningMinutesLeft = 0;
            _burningMinutesTotal = 0;
            OnExtinguished?.Invoke(this);
        }

        private void FinishDoneTimers()
        {
            // The done timers are copied first, since removing from the list while enumerating it
            // would throw.
            foreach (var timer in _timers.Where(x => x.IsDone).ToArray())
            {
                _timers.Remove(timer);
                timer.Finish();
            }
        }

        /// <summary>
        /// Without a clock or a day this returns the last minute, so no time elapses.
        /// </summary>
        private ulong CurrentMinute() => _dateTimeSceneManager?.Day?.TotalGameMinutes ?? _lastMinute;
    }

    /// <summary>The fuel waiting to be burnt: one resource and its amount.</summary>
    public class WorkStationFuelSlot
    {
        public WorkStationFuelResourceSO Resource { get; private set; }
        public int Amount { get; private set; }
        /// <summary>
        /// After Ignite takes the last unit, the amount is 0 while the resource is still set, which
        /// already counts as empty.
        /// </summary>
        public bool IsEmpty => Resource == null || Amount <= 0;

        internal event Action OnCleared;

        /// <summary>Empties the slot (e.g. the user takes the fuel back).</summary>
        public void Clear()
        {
            Resource = null;
            Amount = 0;
            OnCleared?.Invoke();
        }

        internal void Add(WorkStationFuelResourceSO p_resource, int p_amount)
        {
            Resource = p_resource;
            Amount += p_amount;
        }

        internal void TakeOne() => Amount--;

        internal void Set(WorkStationFuelResourceSO p_resource, int p_amount)
        {
            // A non-positive amount or a missing resource leaves the slot fully empty; unlike
            // Clear, this raises no event.
            Resource = p_amount > 0 ? p_resource : null;
            Amount = Resource != null ? p_amount : 0;
        }
    }

    /// <summary>A timer of a fuel controller: it advances only while the fuel burns.</summary>
    public class FuelControllerTimer
    {
        public const string SAVE_REGISTER_ID = "c7d2a9e4-3b61-4f0a-8e25-9a4d6b1c0f38";

        private readonly WorkStationFuelController _controller;
        private double _minutes;
        private double _offset;
        private double _elapsed;
        private bool _isFinished;

        /// <summary>
        /// Elapsed time counts from creation, offset included: with offset 10 and 30 minutes, the
        /// timer is done at 40 burning minutes.
        /// </summary>
        public bool IsDone => _elapsed >= _offset + _minutes;

        public event Action OnFinish;

        internal FuelControllerTimer(WorkStationFuelController p_controller, double p_minutes, double p_offset)
        {
            _controller = p_controller;
            _minutes = p_minutes;
            _offset = p_offset;
        }

        public float GetProgress()
        {
            if (_minutes <= 0)
            {
                return IsDone ? 1f : 0f;
            }

            // Progress counts only the time past the offset. With offset 10, 30 minutes and 25
            // elapsed, (25 - 10) / 30 = 0.5; within the offset it clamps to 0.
            return Mathf.Clamp01((float)((_elapsed - _offset) / _minutes));
        }

        /// <summary>
        /// Includes any unused offset and rounds up: 40 - 25.5 = 14.5 gives 15.
        /// </summary>
        public ulong GetMinutesLeft() => (ulong)Math.Ceiling(Math.Max(0, _offset + _minutes - _elapsed));

        internal void Advance(double p_minutes) => _elapsed += p_minutes;

        internal void Finish()
        {
            if (_isFinished)
            {
                return;
            }

            _isFinished = true;
            OnFinish?.Invoke();
        }

        public void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, _minutes);
            p_register.SetValue(1, _offset);
            p_register.SetValue(2, _elapsed);
        }

        public void Load(ILoadRegisterController p_register)
        {
            _minutes = p_register.GetValue<double>(0);
            _offset = p_register.GetValue<double>(1);
            _elapsed = p_register.GetValue<double>(2);
            // The finished flag is not saved. Loading clears it and registers the timer with its
            // controller, which may light the fuel.
            _isFinished = false;
            _controller.AddTimer(this);
        }

        public static FuelControllerTimer CreateAndLoad(ILoadRegisterController p_register, WorkStationFuelController p_controller,
            IDateTimeSceneManager p_dateTimeSceneManager)
        {
            var timer = new FuelControllerTimer(p_controller, 0, 0);
            timer.Load(p_register);
            return timer;
        }
    }
}
