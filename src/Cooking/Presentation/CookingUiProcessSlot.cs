/*
 * Shows one cooking process slot: an item icon whose look follows the slot controller's status,
 * plus separate processing and burning progress bars. SetupLogicSlot binds a logic slot controller
 * and its sound context, subscribes to status changes and draws immediately. Tick is then called
 * to refresh the bars, and the slot button takes the item out through the StageManager property.
 * Taking the item, or calling Clear, unsubscribes from the controller and resets the visuals,
 * after which IsEmpty reports true. StageManager must be assigned before a take, because the take
 * handler calls it directly.
 */
using ElleLia.Core.Audio.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Cooking.Logic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
    
    internal class CookingUiProcessSlot : MonoBehaviour
    {
        /// <summary>
        /// Set from outside; TakeButtonHandler reads this property, not the private field below.
        /// </summary>
        public CookingProcessStageManager StageManager { get; set; } = null;
        public int Index { get; set; }
        /// <summary>
        /// Only means no controller is bound; it says nothing about what a bound controller
        /// contains.
        /// </summary>
        public bool IsEmpty => _logicSlotController == null;
        

        [SerializeField]
        private Image _itemIcon;
        [SerializeField]
        private Image _processingProgressBar;
        [SerializeField]
        private Image _burningProgressBar;
        [SerializeField]
        private Button _button;

        private CookingProcessStageManager _stageManager = null;
        private CookingProcessSlotController _logicSlotController;
        private CookingUiPanelSFXCollection _sfxCollection;
        private ISceneAudioManager _audioManager;
        private Camera _currentCamera;

        public event Action OnSlotTake;

        public void SetupLogicSlot(CookingProcessSlotController p_logicSlotController, CookingUiPanelSFXCollection p_sfxCollection,
            Camera p_currentCamera, ISceneAudioManager p_audioManager)
        {
            _logicSlotController = p_logicSlotController;
            _sfxCollection = p_sfxCollection;
            _audioManager = p_audioManager;
            _currentCamera = p_currentCamera;

            // Removing before adding keeps a single subscription when the same controller is bound
            // again.
            _logicSlotController.OnChangedStatus -= SlotStateChangedHandler;
            _logicSlotController.OnChangedStatus += SlotStateChangedHandler;
            // Invoked by hand so the icon matches the current status right away instead of waiting
            // for the next change event.
            SlotStateChangedHandler(_logicSlotController);
            Tick();
            // Clearing first keeps exactly one take listener, however often the slot is set up.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(TakeButtonHandler);
        }

        private void TakeButtonHandler()
        {
            // Unsubscribing before the take means a status change raised during TakeFromSlot
            // cannot redraw this slot.
            if (_logicSlotController != null)
                _logicSlotController.OnChangedStatus -= SlotStateChangedHandler;
            _audioManager.Post(_sfxCollection.SlotButtonSFX, _currentCamera.gameObject);
            StageManager.TakeFromSlot(_logicSlotController);
            OnSlotTake?.Invoke();
            // Clear runs last, so OnSlotTake listeners still find the slot bound; it also removes
            // this handler from the button.
            Clear();
        }

        public void Clear()
        {
            if(_logicSlotController != null)
                _logicSlotController.OnChangedStatus -= SlotStateChangedHandler;
            _logicSlotController = null;
            _button.onClick.RemoveAllListeners();
            _itemIcon.gameObject.SetActive(false);
            _processingProgressBar.fillAmount = 0;
            _burningProgressBar.fillAmount = 0;
        }

        public void Tick()
        {
            // Both bars are zeroed first, so an unbound slot and any status without a case here,
            // such as FINISHED, show empty bars.
            _processingProgressBar.fillAmount = 0;
            _burningProgressBar.fillAmount = 0;
            if (_logicSlotController == null)
                return;
            switch (_logicSlotController.ProcessingStatus)
            {
                case CookingProcessSlotController.Status.PROCESSING:
                    _processingProgressBar.fillAmount = _logicSlotController.GetProgress();
                    _burningProgressBar.fillAmount = 0;
                    break;
                case CookingProcessSlotController.Status.BURNING:
                    _processingProgressBar.fillAmount = 0;
                    _burningProgressBar.fillAmount = _logicSlotController.GetProgress();
                    break;
            }
        }

        private void SlotStateChangedHandler(CookingProcessSlotController p_logicSlotController)
        {
            // The icon is made visible for every status; a status outside the three cases keeps
            // the previous sprite and colour.
            _itemIcon.gameObject.SetActive(true);
            switch (p_logicSlotController.ProcessingStatus)
            {
                case CookingProcessSlotController.Status.PROCESSING:
                    // A gray tint marks food still cooking; BURNING shows the same product at full
                    // colour, and FINISHED swaps to the burned product's icon.
                    _itemIcon.color = Color.gray;
                    _itemIcon.sprite = p_logicSlotController.Recipe.Product.Data.Icon;
                    break;
                case CookingProcessSlotController.Status.BURNING:
                    _itemIcon.color = Color.white;
                    _itemIcon.sprite = p_logicSlotController.Recipe.Product.Data.Icon;
                    break;
                case CookingProcessSlotController.Status.FINISHED:
                    _itemIcon.color = Color.white;
                    _itemIcon.sprite = p_logicSlotController.BurnedProduct.Data.Icon;
                    break;
            }
        }
    }

    
}
