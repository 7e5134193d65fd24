/*
 * Process stage manager for a cooking campfire that keeps its fire effect, light and looping sound
 * in step with the fuel controller. Fueling lights the fire and running out extinguishes it, and
 * the _isFired flag makes repeated calls do nothing. InitializeElement starts every campfire unlit
 * and silent, and it subscribes to time-mode changes and to the post-load event. After a save is
 * loaded, PostLoad lights the fire again if fuel remains. Pausing only silences the loop, and
 * unpausing resumes it while fuel remains.
 */
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Logic;
using DG.Tweening;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
    public sealed class CookingCampfireObjectManager : CookingProcessStageManager
    {
        private readonly CookingCampfireData _data;
        private readonly ITimeSceneManager _time;
        private readonly ISaveProjectManager _saveProjectManager;

        private bool _isFired;
        private Light _fireLight;

        public CookingCampfireObjectManager(
            IObjectContainer p_container,
            CookingProcessStageDefinition p_definition,
            CookingCampfireData p_stageData) : base(p_container, p_definition, p_stageData)
        {
            _data = p_stageData;

            _time = Container.Scene.GetElement<ITimeSceneManager>();
            _saveProjectManager = Container.Scene.Project.GetElement<ISaveProjectManager>();

            // Fuel events are subscribed in the constructor, while time and load events wait for
            // InitializeElement.
            FuelController.OnFueled += AddFuelHandler;
            FuelController.OnExtinguished += EmptyFuelHandler;
        }

        public override void InitializeElement()
        {
            base.InitializeElement();

            _data.FireVfx.Stop();
            _data.FireVfx.gameObject.SetActive(false);
            // FireVfx must have a Light in its children, because both fades below use it.
            _fireLight = _data.FireVfx.GetComponentInChildren<Light>();
            _fireLight.intensity = 0f;
            _audioManager.Stop(_data.FireLoop, Container.GameObject);

            _time.OnChangeTimeMode += HandleTimeModeChanged;
            _saveProjectManager.OnPostGameplayLoad += PostLoad;
        }

        protected override void OnDisposed()
        {
            base.OnDisposed();
            _time.OnChangeTimeMode -= HandleTimeModeChanged;
            _saveProjectManager.OnPostGameplayLoad -= PostLoad;
        }

        /// <summary>
        /// This checks fuel but not _isFired. Leaving pause with fuel posts the loop again.
        /// </summary>
        private void HandleTimeModeChanged(TimeMode p_newTime)
        {
            if (p_newTime == TimeMode.Paused)
            {
                _audioManager.Stop(_data.FireLoop, Container.GameObject);
                return;
            }

            if (FuelController.HasFuel())
            {
                _audioManager.Post(_data.FireLoop, Container.GameObject);
            }
        }

        /// <summary>
        /// The light fades to zero over 2 seconds. Only when the fade completes is the effect
        /// object deactivated and the sound stopped.
        /// </summary>
        private void Extinguish()
        {
            if (!_isFired)
            {
                return;
            }

            _isFired = false;
            _data.FireVfx.Stop();
            // Killing the running tween, which by default does not invoke its OnComplete, stops a
            // pending fade-out from deactivating the effect if Fire runs mid-fade.
            _fireLight.DOKill();
            _fireLight.DOIntensity(0f, 2f).OnComplete(() =>
            {
                _data.FireVfx.gameObject.SetActive(false);
                _audioManager.Stop(_data.FireLoop, Container.GameObject);
            });
        }

        private void Fire()
        {
            if (_isFired)
            {
                return;
            }

            _isFired = true;
            _data.FireVfx.gameObject.SetActive(true);
            _data.FireVfx.Play();
            _audioManager.Post(_data.FireLoop, Container.GameObject);

            _fireLight.DOKill();
            _fireLight.DOIntensity(1f, 2f);
        }

        private void EmptyFuelHandler(WorkStationFuelController p_fuelController) => Extinguish();
        private void AddFuelHandler(WorkStationFuelController p_fuelController) => Fire();

        /// <summary>
        /// _isFired is still false after load, so Fire runs its full lighting sequence.
        /// </summary>
        private void PostLoad()
        {
            if (FuelController.HasFuel())
            {
                Fire();
            }
        }
    }
}
