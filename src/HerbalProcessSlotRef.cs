/*
 * Shows one potion processing slot: a product icon, a selection mark and a progress fill driven by
 * a bound PotionProcessingSlot. SetLogicController binds the slot and subscribes to its OnChange.
 * Each change tweens the fill to CompletePercent and shows the committed product icon, while
 * OnUpdate sets the fill directly on every call. A scheme that is picked but not yet committed is
 * previewed as a gray icon through SetTempProductionScheme. OnHide stops tweens and clears that
 * preview.
 */
using ElleLia.VF.Production.Logic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production
{
    internal class HerbalProcessSlotRef : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _selectionMark;
        [SerializeField] private Image _progressImage;

        private PotionProcessingSlot _processingSlot;
        /// <summary>
        /// Preview scheme shown in gray until the bound slot reports a production scheme; it is
        /// cleared on change or hide.
        /// </summary>
        private PotionProductionSchemeSO _tempProductionScheme;

        public PotionProductionSchemeSO TempProductionScheme => _tempProductionScheme;
        public PotionProcessingSlot ProcessingSlot => _processingSlot;
        public Button Button => _button;


        public void Initialize()
        {
            _icon.gameObject.SetActive(false);
            _selectionMark.gameObject.SetActive(false);
            _progressImage.fillAmount = 0;
        }

        public void SetSelection(bool p_mode)
        {
            _selectionMark.gameObject.SetActive(p_mode);
        }
        
        /// <summary>
        /// The scheme must not be null, since its product icon is read at once; gray marks the icon
        /// as a preview.
        /// </summary>
        public void SetTempProductionScheme(PotionProductionSchemeSO p_productionScheme)
        {
            _tempProductionScheme = p_productionScheme;
            _icon.sprite = _tempProductionScheme.Product.Data.Icon;
            _icon.color = Color.gray;
            _icon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Restores the fill and icon from the bound slot without a tween; it does nothing until
        /// SetLogicController has been called.
        /// </summary>
        public void OnShow()
        {
            if (_processingSlot != null)
            {
                _progressImage.fillAmount = _processingSlot.CompletePercent;

                if (_processingSlot.PotionProduction != null)
                {
                    _icon.sprite = _processingSlot.PotionProduction.Product.Data.Icon;
                    _icon.gameObject.SetActive(true);
                }
            }
        }

        public void OnHide()
        {
            // The running tween is killed first so it cannot keep writing fillAmount after the
            // reset to zero.
            _progressImage.DOKill();
            _progressImage.fillAmount = 0;
            _tempProductionScheme = null;
            _icon.gameObject.SetActive(false);
        }

        public void OnUpdate()
        {
            if (_processingSlot == null)
                return;

            _progressImage.fillAmount = _processingSlot.CompletePercent;
        }

        /// <summary>
        /// Unsubscribes from any previously bound slot so that slot's changes stop updating this
        /// view. The new slot must not be null, because its event is subscribed at once.
        /// </summary>
        public void SetLogicController(PotionProcessingSlot p_processingSlot)
        {
            if (_processingSlot != null)
                _processingSlot.OnChange -= OnSlotChangeHandler;
            
            _processingSlot = p_processingSlot;
            _processingSlot.OnChange += OnSlotChangeHandler;
        }

        private void OnSlotChangeHandler()
        {
            // Any running tween is killed before a new 0.4 second eased fill starts, so rapid
            // changes do not stack tweens on one image.
            _progressImage.DOKill();
            _progressImage.DOFillAmount(_processingSlot.CompletePercent, .4f).SetEase(Ease.OutCubic);

            if (!_processingSlot.HasProductionScheme)
            {
                _icon.gameObject.SetActive(false);
                return;
            }

            // A committed scheme replaces the preview: the temp scheme is dropped and the icon
            // returns to full white.
            _tempProductionScheme = null;
            _icon.gameObject.SetActive(true);
            _icon.color = Color.white;
            _icon.sprite = _processingSlot.PotionProduction.Product.Data.Icon;
        }
    }
}
