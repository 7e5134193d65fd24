using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.VF.Save.Logic;

namespace ElleLia.VF.DateTime.Logic
{
    /// <summary>The game clock.</summary>
    public class DayTime
    {
        /// <summary>Real seconds per game minute.</summary>
        public float MinuteThreshold { get; }
        /// <summary>
        /// Fractional game minutes since the clock started; TotalGameMinutes floors it, so 12.9
        /// counts as minute 12.
        /// </summary>
        public double Minutes { get; internal set; }
        public ulong TotalGameMinutes => (ulong)Math.Floor(Minutes);

        public DayTime(float p_minuteThreshold)
        {
            MinuteThreshold = p_minuteThreshold;
        }
    }

    public interface IDateTimeSceneManager : ILogicManager<ISceneContainer>
    {
        DayTime Day { get; }

        /// <summary>A timer that completes p_minutes game minutes after a delay of p_offset minutes.</summary>
        Timer CreateTimer(uint p_minutes, object p_publisher, uint p_offset = 0);
        /// <summary>A timer that completes at the absolute game minute p_finishMinute and then calls p_onComplete.</summary>
        Timer CreateTimer(ulong p_finishMinute, object p_publisher, Action p_onComplete);
        /// <summary>Drops every running timer created for p_publisher; they will not complete.</summary>
        void ClearPublisherTimers(object p_publisher);
    }

    /// <summary>Advances game time with the frames and completes the timers whose time has come.</summary>
    public class DateTimeSceneManager : LogicManager<ISceneContainer>, IDateTimeSceneManager, ITickElement, ISavable
    {
        public const string SAVE_REGISTER_ID = "date time";

        private readonly List<Timer> _timers = new();

        public DayTime Day { get; }
        public string SaveRegisterID => SAVE_REGISTER_ID;
        public bool CanSaveObject => true;

        public DateTimeSceneManager(ISceneContainer p_container, float p_minutesPerRealSecond) : base(p_container)
        {
            // p_minutesPerRealSecond must be above zero. For example, 2 game minutes per real
            // second gives a threshold of 0.5 real seconds per game minute. Zero makes the
            // threshold infinite, and the clock never advances.
            Day = new DayTime(1f / p_minutesPerRealSecond);
        }

        public Timer CreateTimer(uint p_minutes, object p_publisher, uint p_offset = 0)
        {
            // The start is shifted by p_offset minutes, counted from the current fractional
            // minute.
            return AddTimer(new Timer(this, p_publisher, Day.Minutes + p_offset, p_minutes));
        }

        public Timer CreateTimer(ulong p_finishMinute, object p_publisher, Action p_onComplete)
        {
            // ulong minus double yields a double. A finish minute already passed is clamped to a
            // zero duration, so it completes on the next unpaused tick. For example, finish 100 at
            // minute 97.5 gives 2.5.
            var timer = new Timer(this, p_publisher, Day.Minutes, Math.Max(0d, p_finishMinute - Day.Minutes));
            timer.OnComplete += p_onComplete;
            return AddTimer(timer);
        }

        public void ClearPublisherTimers(object p_publisher)
        {
            // Matches publishers by reference.
            _timers.RemoveAll(x => x.Publisher == p_publisher);
        }

        // The clock; loaded before the parts whose timers count from it.
        public void Save(ISaveRegisterController p_register) => p_register.SetValue(0, Day.Minutes);

        /// <summary>
        /// Only the clock is restored here; timers are not part of this save.
        /// </summary>
        public void Load(ILoadRegisterController p_register) => Day.Minutes = p_register.GetValue<double>(0);

        internal Timer AddTimer(Timer p_timer)
        {
            _timers.Add(p_timer);
            return p_timer;
        }

        public void TickElement()
        {
            // While paused, neither the clock nor any timer moves. With no time manager present,
            // the clock runs.
            if (Container.GetElement<ITimeSceneManager>()?.Mode == TimeMode.Paused)
            {
                return;
            }

            // For example, deltaTime 0.02 s with a threshold of 0.5 adds 0.04 game minutes.
            Day.Minutes += UnityEngine.Time.deltaTime / Day.MinuteThreshold;

            // Iterates over a copy, so a completion may add or clear timers. Timers added during
            // this loop are first checked on the next tick.
            foreach (var timer in _timers.ToArray())
            {
                // a timer cleared by an earlier one's completion does not complete
                if (timer.EndMinute <= Day.Minutes && _timers.Remove(timer))
                {
                    timer.Complete();
                }
            }
        }
    }
}
