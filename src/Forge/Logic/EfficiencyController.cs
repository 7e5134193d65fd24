/*
 * Holds an efficiency value clamped between a minimum and a maximum. The value rises through
 * Modify and then falls back on its own. Any positive change starts a fixed delay, and after it
 * Tick lowers the value in equal steps at a fixed interval until it reaches the minimum, when the
 * timer goes idle. Tick must run every frame because it reads Time.deltaTime. Listeners hear of
 * every change, including the automatic decay steps, through OnEfficiencyChanged.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.Production.Forge.Logic
{
    internal class EfficiencyController
    {
        /// <summary>
        /// Seconds to wait after a positive change before decay starts. With efficiency 150 and a
        /// minimum of 100, decay begins 10 s after the last boost and needs 25 steps of 2, one per
        /// second, to reach 100.
        /// </summary>
        private readonly float _delayTime = 10;
        private readonly float _coolInterval = 1;
        private readonly float _coolModify = 2;
        
        /// <summary>
        /// Wait is idle, Delay counts down _delayTime, and Cool applies one decay step each
        /// _coolInterval. It starts in Wait, so nothing decays until the first positive Modify.
        /// </summary>
        private TimerStatus _timerStatus = TimerStatus.Wait;
        
        private float _efficiency = 100;
        private float _timer;

        internal float MinEfficiency { get; }
        internal float MaxEfficiency { get; }
        internal float Efficiency => _efficiency;
        /// <summary>
        /// Exact equality works here because Modify clamps, so decay lands exactly on MinEfficiency
        /// instead of stepping past it.
        /// </summary>
        internal bool IsMinimal => _efficiency == MinEfficiency;

        public EfficiencyController(float p_minEfficiency, float p_maxEfficiency, float p_defaultEfficiency)
        {
            MinEfficiency = p_minEfficiency;
            MaxEfficiency = p_maxEfficiency;
            _efficiency = p_defaultEfficiency;
        }
        /// <summary>
        /// Starts at the minimum, which overrides the field initializer of 100.
        /// </summary>
        public EfficiencyController(float p_minEfficiency, float p_maxEfficiency) : this(p_minEfficiency, p_maxEfficiency, p_minEfficiency)
        {
        }

        internal event Action OnEfficiencyChanged;
        internal void Modify(float p_modifyValue)
        {
            // Clamping keeps the value within [MinEfficiency, MaxEfficiency]. The event fires even
            // when the clamp leaves the value unchanged.
            _efficiency = Mathf.Clamp(_efficiency + p_modifyValue, MinEfficiency, MaxEfficiency);
            OnEfficiencyChanged?.Invoke();
            // Only increases restart the delay, so the negative steps from TickCool leave the Cool
            // state running.
            if (p_modifyValue > 0)
            {
                _timerStatus = TimerStatus.Delay;
                _timer = _delayTime;
            }
        }
        
        internal void Tick()
        {
            if(_timerStatus == TimerStatus.Wait)
            {
                return;
            }
            
            // The timer only counts down while a delay or cooldown is active.
            _timer -= Time.deltaTime;
            if (_timerStatus == TimerStatus.Delay)
            {
                TickDelay();
            }
            else if (_timerStatus == TimerStatus.Cool)
            {
                TickCool();
            }
        }
        
        private void TickDelay()
        {
            // When the state switches to Cool the timer is already at or below zero, so the first
            // decay step happens on the next Tick.
            if (_timer <= 0)
            {
                _timerStatus = TimerStatus.Cool;
            }
        }
        private void TickCool()
        {
            // This is checked before the timer so that ticking stops as soon as the floor is
            // reached.
            if (_efficiency <= MinEfficiency)
            {
                _timerStatus = TimerStatus.Wait;
                return;
            }
            
            if (_timer <= 0)
            {
                // The timer is reset before Modify because Modify with a negative value never
                // touches the timer.
                _timer = _coolInterval;
                Modify(-_coolModify);
            }
        }

        private enum TimerStatus
        {
            Wait = 0,
            Delay = 1,
            Cool = 2
        }
    }
}
