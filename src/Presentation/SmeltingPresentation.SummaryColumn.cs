/*
 * Holds the queue of schemes chosen for one smelting run, along with its fuel slot and the smelt
 * and cancel buttons. CreateElement and RemoveElement add and remove SmeltingUiSummaryScheme rows
 * up to a maximum count, and after each change the shown time is recomputed from the longest
 * production time in the queue. Start locks the queue, disables the rows and swaps the smelt
 * button for cancel; Stop empties the queue and swaps the buttons back. CreateOrders turns the
 * queued rows into SmelterOrder values in queue order.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.UI.Data;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    internal partial class SmeltingPresentation
    {
        internal class SummaryColumn
        {
            public FuelSlot FuelSlot => _fuelSlotController;
            public bool IsStarted => _isStarted;
            public event Action OnConfirmed;
            public event Action OnCanceled;
            public event Action OnFuelClicked;

            /// <summary>
            /// Rows are kept in the order they were added, which is the order CreateOrders emits.
            /// </summary>
            private List<SmeltingUiSummaryScheme> _controllers = new List<SmeltingUiSummaryScheme>();

            // Controllers
            private readonly IDateTimeSceneManager _dateTimeSceneManager;
            private readonly UiElement _uiElement;
            private readonly TextMeshProUGUI _timeText;
            private readonly int _maxSchemesCount;
            private readonly Button _confirmButton;
            private readonly Button _cancelButton;
            private readonly GameObject _containerWithButtons;
            private readonly GameObject _containerWithInfo;
            private readonly FuelSlot _fuelSlotController;

            // Fields
            private int _schemesCounter;
            /// <summary>
            /// While this is true, CreateElement and RemoveElement refuse changes so the queued
            /// orders stay fixed during smelting.
            /// </summary>
            private bool _isStarted;
            private SmeltingUISFXCollection _sfxCollection;
            private Camera _currentCamera;

            // Constructors
            public SummaryColumn(IDateTimeSceneManager p_dateTimeSceneManager, UiElement p_uiElement, UiElement p_buttonContainer, UiElement p_infoContainer,
                SmeltingUISFXCollection p_sfxCollection, Camera p_camera, int p_maxSchemesCount = 8)
            {
                this._dateTimeSceneManager = p_dateTimeSceneManager;
                this._uiElement = p_uiElement;
                this._maxSchemesCount = p_maxSchemesCount;
                _sfxCollection = p_sfxCollection;
                _currentCamera = p_camera;

                _confirmButton = _uiElement.GetReference<Button>("Btn_Smelt");
                _cancelButton = _uiElement.GetReference<Button>("Btn_Cancel");
                _timeText = _uiElement.GetReference<TextMeshProUGUI>("Time");
                _containerWithButtons = p_buttonContainer.Transform.gameObject;
                _containerWithInfo = p_infoContainer.Transform.gameObject;

                _confirmButton.onClick.AddListener(ConfirmButtonClicked);
                _cancelButton.onClick.AddListener(CancelButtonClicked);

                // The fuel slot is created here and disposed together with this column.
                _fuelSlotController = new FuelSlot(_uiElement.GetReference<SmeltingUiFuel>("Fuel"), _sfxCollection, p_camera);

                // Shows 00:00 before any scheme is queued.
                UpdateTime(0f);
            }

            public void Dispose()
            {
                _fuelSlotController.Dispose();
                _confirmButton.onClick.RemoveListener(ConfirmButtonClicked);
                _cancelButton.onClick.RemoveListener(CancelButtonClicked);
            }

            public void Start()
            {
                _isStarted = true;
                DisableElements();
                // Only one of the two buttons is visible at a time: smelt while editing, cancel
                // while running.
                _confirmButton.gameObject.SetActive(false);
                _cancelButton.gameObject.SetActive(true);
            }

            public void Stop()
            {
                _isStarted = false;
                // Stopping also empties the queue, so the next run starts with no schemes.
                RemoveElements();
                _cancelButton.gameObject.SetActive(false);
                _confirmButton.gameObject.SetActive(true);
            }

            public SmelterOrder[] CreateOrders()
            {
                SmelterOrder[] allOrders = new SmelterOrder[_controllers.Count];
                for (int i = 0; i < _controllers.Count; i++)
                {
                    SmeltingUiSummaryScheme controller = _controllers[i];
                    // Each order takes the row's scheme and that scheme's Amount, at the same
                    // index as its row.
                    SmelterOrder order = new SmelterOrder(controller.Scheme, controller.Scheme.Amount);
                    allOrders[i] = order;
                }

                return allOrders;
            }

            public void ToggleReadyToPour(bool p_readyToPour)
            {
                // The two containers are always opposite: ready to pour shows the info container
                // and hides the buttons.
                _containerWithButtons.SetActive(!p_readyToPour);
                _containerWithInfo.SetActive(p_readyToPour);
            }

            public void RemoveElements()
            {
                // The counter, the list and the UI rows are reset together so the cap check in
                // CreateElement starts again from zero.
                _schemesCounter = 0;
                this._controllers.Clear();
                this._uiElement.DestroyAllRuntimeElements();
                this.UpdateLongestTime();
            }

            public bool CreateElement(WorkStationItemSchemeSO p_scheme)
            {
                // Returns false at the cap, which is 8 by default, or while running. For example,
                // with 8 schemes queued a ninth add is refused and no row is made.
                if (_schemesCounter >= _maxSchemesCount || _isStarted)
                    return false;

                this._schemesCounter++;

                RectTransform element = _uiElement.AddRuntimeElement();
                SmeltingUiSummaryScheme controller = element.GetComponent<SmeltingUiSummaryScheme>();
                controller.UpdateValues(p_scheme);
                controller.OnClicked += () => ClickedHandler(controller);

                _controllers.Add(controller);

                UpdateLongestTime();

                return true;
            }

            public void RemoveElement(SmeltingUiSummaryScheme p_controller)
            {
                if (_isStarted)
                    return;

                // The counter, the list and the UI row change together so the cap in CreateElement
                // keeps matching the queue.
                this._schemesCounter--;
                _controllers.Remove(p_controller);
                this._uiElement.DestroyRuntimeElement(p_controller.gameObject.GetComponent<RectTransform>());

                UpdateLongestTime();
            }

            private void DisableElements()
            {
                foreach (RectTransform element in _uiElement.RuntimeElements)
                {
                    element.GetComponent<SmeltingUiSummaryScheme>().Enabled = false;
                }
            }

            private void ConfirmButtonClicked()
            {
                _sfxCollection.SmeltingButtonSFX?.Post(_currentCamera.gameObject);
                OnConfirmed?.Invoke();
            }

            private void CancelButtonClicked()
            {
                _sfxCollection.CancelButtonSFX?.Post(_currentCamera.gameObject);
                OnCanceled?.Invoke();
            }

            private void ClickedHandler(SmeltingUiSummaryScheme p_controller)
            {
                _sfxCollection.SlotButtonSFX?.Post(_currentCamera.gameObject);
                // Clicking a queued row removes it; once the run has started, RemoveElement does
                // nothing.
                RemoveElement(p_controller);
            }

            private void UpdateLongestTime()
            {
                float maxTime = 0;
                // Scans the rows still in the UI element. An empty queue leaves maxTime at 0, so
                // the clock shows 00:00.
                foreach (RectTransform element in _uiElement.RuntimeElements)
                {
                    SmeltingUiSummaryScheme controller = element.GetComponent<SmeltingUiSummaryScheme>();
                    if (controller.Scheme.ProductionTime > maxTime)
                    {
                        maxTime = controller.Scheme.ProductionTime;
                    }
                }

                // The longest production time is divided by the day's MinuteThreshold to get the
                // value UpdateTime reads as minutes. For example, 1800 with a threshold of 10
                // gives 180, shown as 03:00.
                UpdateTime(maxTime / _dateTimeSceneManager.Day.MinuteThreshold);
            }

            public void UpdateTime(float p_time)
            {
                // Example: 135.7 gives 2 hours and floor(15.7), which is 15 minutes, shown as
                // 02:15. D2 pads to at least two digits, so 100 hours shows as 100:00.
                int hours = Mathf.FloorToInt(p_time / 60);
                int minutes = Mathf.FloorToInt(p_time % 60);
                _timeText.text = string.Format("{0:D2}:{1:D2}", hours, minutes);
            }
        }
    }
}
