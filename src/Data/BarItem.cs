/*
 * Tracks a bar's heat in the range 0 to 1 and cools it through a timed state machine. ResetCooling
 * starts a 30 second Delay, and Tick, run each frame, moves Delay into a 10 second Cool. During
 * Cool, heat is capped by the fraction of cool time left until the bar returns to Wait. Every heat
 * change goes through SetHeat, which clamps the value and pushes it to the attached material's
 * _Hotness float. The status, heat, timer and phase length are saved and loaded by register slot.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    public class BarItem : MaterialItem
    {
        /// <summary>
        /// Seconds spent in Delay after ResetCooling before heat starts to drop.
        /// </summary>
        private static readonly float _delayTime = 30f;
        /// <summary>
        /// Length in seconds of the Cool phase; heat reaches zero when it ends.
        /// </summary>
        private static readonly float _coolTime = 10f;
        
        private TimerStatus _timerStatus;

        private Material _material;
        private float _heat;
        /// <summary>
        /// Seconds left in the current Delay or Cool phase; it counts down in Tick and can end
        /// slightly below zero.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Full length of the current phase, set together with _timer by SetupTimer and used as the
        /// divisor in TickCool.
        /// </summary>
        private float _time;
        
        internal TimerStatus Status
        {
            get => _timerStatus;
            set => _timerStatus = value;
        }

        internal float Timer
        {
            get => _timer;
            set => _timer = value;
        }

        internal float Time
        {
            get => _time;
            set => _time = value;
        }

        public float Heat
        {
            get => _heat;
            internal set => _heat = value;
        }

        public bool IsCooling => _timerStatus == TimerStatus.Cool && _timer > 0;

        /// <summary>
        /// Heat is clamped to 1, so this is true only at full heat.
        /// </summary>
        public bool IsHeated => Heat >= 1;


        internal enum TimerStatus
        {
            Wait = 0,
            Delay = 1,
            Cool = 2
        }
        
        public BarItem(UlongID p_id, Guid p_guid, MaterialData p_data) : base(p_id, p_guid, p_data)
        {
        }

        /// <summary>
        /// Pushes the current heat right away so a material attached after loading or heating shows
        /// the stored value.
        /// </summary>
        public void SetMaterial(Material p_material)
        {
            _material = p_material;
            UpdateMaterialHeat();
        }
        
        public void Reset()
        {
            SetHeat(0);
            _timer = 0;
            _timerStatus = TimerStatus.Wait;
        }

        internal void ModifyHeat(float p_value)
        {
            SetHeat(_heat + p_value);
        }

        internal void ResetCooling()
        {
            _timerStatus = TimerStatus.Delay;
            SetupTimer(_delayTime);
        }
        
        /// <summary>
        /// Returns true when the bar is idle or its cooling has just finished. Delay always returns
        /// false, even on the frame it hands over to Cool.
        /// </summary>
        internal bool Tick()
        {
            if (_timerStatus == TimerStatus.Wait)
                return true;
            
            _timer -= UnityEngine.Time.deltaTime;

            if (_timerStatus == TimerStatus.Delay)
            {
                TickDelay();
                return false;
            }

            return TickCool();
        }

        private void TickDelay()
        {
            if(_timer <= 0)
            {
                _timerStatus = TimerStatus.Cool;
                SetupTimer(_coolTime);
            }
        }

        /// <summary>
        /// Example: heat 0.8 with 5 of 10 seconds left gives 0.5, so heat drops to 0.5, while heat
        /// 0.3 stays at 0.3. Heat can only fall here and reaches 0 as the timer hits 0.
        /// </summary>
        private bool TickCool()
        {
            float value = _timer / _time;
            SetHeat(Mathf.Min(_heat, value));
            
            if(_timer <= 0)
            {
                _timerStatus = TimerStatus.Wait;
                return true;
            }

            return false;
        }

        private void SetupTimer(float p_maxTime)
        {
            _time = p_maxTime;
            _timer = _time;
        }

        private void SetHeat(float p_value)
        {
            _heat = Mathf.Clamp(p_value, 0, 1);
            
            UpdateMaterialHeat();
        }

        private void UpdateMaterialHeat()
        {
            _material?.SetFloat("_Hotness", _heat);
        }
        
        /// <summary>
        /// Slots 0 to 3 must stay in step with OnLoad.
        /// </summary>
        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, (int)_timerStatus);
            p_register.SetValue(1, _heat);
            p_register.SetValue(2, _timer);
            p_register.SetValue(3, _time);
        }

        /// <summary>
        /// Fields are set directly without updating the material; SetMaterial later applies the
        /// loaded heat.
        /// </summary>
        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _timerStatus = (TimerStatus) p_register.GetValue<int>(0);
            _heat = p_register.GetValue<float>(1);
            _timer = p_register.GetValue<float>(2);
            _time = p_register.GetValue<float>(3);
        }
    }
}
