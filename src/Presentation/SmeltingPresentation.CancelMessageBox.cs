/*
 * A confirm or cancel dialog built on a UI element with two buttons. Each click plays its Wwise
 * sound on the camera's game object, raises OnConfirmed or OnCanceled, and then closes the dialog.
 * Close clears both events, so callers subscribe again after each Open and no handler carries over
 * to the next showing. The button listeners stay attached from construction until Dispose.
 */
using System;
using ElleLia.Core.UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    internal partial class SmeltingPresentation
    {
        internal class CancelMessageBox
        {
            public event Action OnConfirmed;
            public event Action OnCanceled;

            private readonly UiElement _uiElement;
            private readonly Button _confirmButton;
            private readonly Button _cancelButton;
            private SmeltingUISFXCollection _sfxCollection;
            private Camera _currentCamera;

            public CancelMessageBox(UiElement p_uiElement, SmeltingUISFXCollection p_sfxCollection, Camera p_camera)
            {
                _uiElement = p_uiElement;
                _sfxCollection = p_sfxCollection;
                _currentCamera = p_camera;

                _confirmButton = _uiElement.GetReference<Button>("Btn_Confirm");
                _cancelButton = _uiElement.GetReference<Button>("Btn_Cancel");

                _confirmButton.onClick.AddListener(ConfirmButtonClickedHandler);
                _cancelButton.onClick.AddListener(CancelButtonClickedHandler);
            }

            public void Dispose()
            {
                _confirmButton.onClick.RemoveListener(ConfirmButtonClickedHandler);
                _cancelButton.onClick.RemoveListener(CancelButtonClickedHandler);
            }

            public void Open()
            {
                _uiElement.Transform.gameObject.SetActive(true);
            }

            public void Close()
            {
                // Dropping every subscriber here means a listener added for one showing of the
                // dialog cannot fire during a later one.
                OnConfirmed = null;
                OnCanceled = null;
                _uiElement.Transform.gameObject.SetActive(false);
            }

            private void ConfirmButtonClickedHandler()
            {
                _sfxCollection.ConfirmButtonSFX?.Post(_currentCamera.gameObject);
                // The event is raised before Close because Close nulls it. Reversing the order
                // would drop the notification.
                OnConfirmed?.Invoke();
                Close();
            }

            private void CancelButtonClickedHandler()
            {
                _sfxCollection.CancelButtonSFX?.Post(_currentCamera.gameObject);
                OnCanceled?.Invoke();
                Close();
            }
        }
    }
}
