/*
 * Drives the cooking panel's fuel slot button, which shows either an empty placeholder or the
 * loaded fuel's icon and amount, plus a fuel progress fill. SetupManager must run first: it stores
 * the stage manager, sounds, camera and audio manager, wires the click handler and draws once.
 * Tick then redraws each time it is called, and Clear unhooks the button and drops the manager so
 * later Ticks do nothing. A click either asks for the fuel popup or pulls the fuel back out,
 * depending on whether the slot is empty.
 */
using ElleLia.Core.Audio.Logic;
using ElleLia.VF.Production.Cooking.Logic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
    internal class CookingFuelButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _emptyIcon;

        [SerializeField]
        private Image _fuelIcon;
        [SerializeField]
        private Image _progress;
        [SerializeField]
        private TextMeshProUGUI _amount;


        private CookingProcessStageManager _stageManager = null;
        private CookingUiPanelSFXCollection _sfxCollection;
        private ISceneAudioManager _audioManager;
        private Camera _currentCamera;

        /// <summary>
        /// Raised only when the button is clicked while the fuel slot is empty; the button itself
        /// opens nothing.
        /// </summary>
        public event Action OnShowFuelPopup;


        public void SetupManager(CookingProcessStageManager p_stageManager, CookingUiPanelSFXCollection p_sfxCollection, 
            Camera p_currentCamera, ISceneAudioManager p_audioManager)
        {
            _stageManager = p_stageManager;
            _sfxCollection = p_sfxCollection;
            _audioManager = p_audioManager;
            _currentCamera = p_currentCamera;
            _button.onClick.AddListener(ButtonClickedHandler);
            Tick();
        }

        public void Clear()
        {
            _button.onClick.RemoveAllListeners();
            _stageManager = null;
        }

        public void Tick()
        {
            // Clear nulls the manager, so a Tick after Clear or before SetupManager leaves the
            // visuals untouched.
            if (_stageManager == null)
                return;

            if(_stageManager.FuelController.FuelSlot.IsEmpty)
            {
                _emptyIcon.gameObject.SetActive(true);
                _progress.fillAmount = 0;
                _amount.gameObject.SetActive(false);
                _fuelIcon.gameObject.SetActive(false);
            }
            else
            {
                _emptyIcon.gameObject.SetActive(false);
                _fuelIcon.gameObject.SetActive(true);
                _fuelIcon.sprite = _stageManager.FuelController.FuelSlot.Resource.ItemScheme.Data.Icon;
                _amount.gameObject.SetActive(true);
                _amount.text = _stageManager.FuelController.FuelSlot.Amount.ToString();
            }

            // Applied after either branch, so the fill always mirrors GetFuelValue, whatever the
            // slot holds.
            _progress.fillAmount = _stageManager.FuelController.GetFuelValue();
        }

        private void ButtonClickedHandler()
        {
            if (_stageManager.FuelController.FuelSlot.IsEmpty)
            {
                // Sounds are posted on the camera's GameObject rather than on the button.
                _audioManager.Post(_sfxCollection.FuelButtonSFX, _currentCamera.gameObject);
                OnShowFuelPopup?.Invoke();
            }
            else
            {
                _audioManager.Post(_sfxCollection.FuelRemoveButtonSFX, _currentCamera.gameObject);
                _stageManager.TakeFuelFromSlot();
            }
        }
    }
}
