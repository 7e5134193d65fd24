/*
 * Tracks a span of game minutes against the scene's day clock. Progress is computed on demand from
 * DateTimeSceneManager.Day.Minutes, and Complete marks the timer done and raises OnComplete. Save
 * and LoadAndCreate store the start as an offset from the clock, so the remaining time survives a
 * reload.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia.VF.DateTime.Logic
{
    /// <summary>A game-time timer: runs Duration minutes from StartMinute, then raises OnComplete once.</summary>
    public class Timer
    {
        public const string SAVE_REGISTER_ID = "5d0f3c2a-7b44-4a8e-9a57-2f7f0c1e6b31";

        private readonly DateTimeSceneManager _manager;

        public object Publisher { get; }
        public double StartMinute { get; }
        public double Duration { get; }
        public double EndMinute => StartMinute + Duration;
        public bool IsCompleted { get; private set; }

        public event Action OnComplete;

        internal Timer(DateTimeSceneManager p_manager, object p_publisher, double p_startMinute, double p_duration)
        {
            _manager = p_manager;
            Publisher = p_publisher;
            StartMinute = p_startMinute;
            Duration = p_duration;
        }

        public float GetProgress()
        {
            if (IsCompleted || Duration <= 0)
            {
                return IsCompleted ? 1f : 0f;
            }

            // Divides the minutes elapsed by the duration and clamps the result. Started at 100
            // with Duration 60, at minute 130 this gives 0.5; before the start or past the end it
            // stays at 0 or 1.
            return Mathf.Clamp01((float)((_manager.Day.Minutes - StartMinute) / Duration));
        }

        internal void Complete()
        {
            IsCompleted = true;
            OnComplete?.Invoke();
        }

        // Saved relative to the clock, so a loaded timer keeps the game minutes it had left.
        public void Save(ISaveRegisterController p_register)
        {
            // This is usually negative: a timer started at 100 and saved at 130 stores -30.
            p_register.SetValue(0u, StartMinute - _manager.Day.Minutes);
            p_register.SetValue(1u, Duration);
            p_register.SetValue(2u, IsCompleted);
        }

        public static Timer LoadAndCreate(ILoadRegisterController p_register, object p_publisher, ISceneContainer p_container)
        {
            var manager = (DateTimeSceneManager)p_container.GetElement<IDateTimeSceneManager>(true);
            // Rebuilds the start from the current clock. The saved -30, loaded at minute 500,
            // gives StartMinute 470 and EndMinute 530, so 30 of the 60 minutes remain.
            var timer = new Timer(manager, p_publisher, manager.Day.Minutes + p_register.GetValue<double>(0u), p_register.GetValue<double>(1u));
            // A completed timer is returned without being handed to the manager, so it is not
            // scheduled again.
            if (p_register.GetValue<bool>(2u))
            {
                timer.IsCompleted = true;
                return timer;
            }

            return manager.AddTimer(timer);
        }
    }
}
