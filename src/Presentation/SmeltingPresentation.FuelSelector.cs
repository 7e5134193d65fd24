/*
 * A modal list for choosing one fuel stack and an amount of it. Open builds one FuelUiItem row per
 * ItemStack and wires that row's plus and minus buttons; Confirm raises OnConfirmed with the
 * chosen row's item and counter. Only one row may hold a nonzero count at a time: once a row goes
 * above zero every other row is disabled, and all rows are enabled again when it drops back to
 * zero or below. Close detaches the listeners, clears OnConfirmed and destroys the rows, so each
 * Open pairs with a Close.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    internal partial class SmeltingPresentation
    {
        internal class FuelSelector
        {
            public event Action<Item, int> OnConfirmed;


            private readonly UiElement _uiElement;
            private readonly Button _btnConfirm;
            private readonly Button _btnCancel;
            private FuelUiItem _selectedController;
            /// <summary>
            /// Records whether DisableElementsExcept has run, so disabling and re-enabling happen
            /// once per transition rather than on every click.
            /// </summary>
            private bool _areElementsDisabled;
            private SmeltingUISFXCollection _sfxCollection;
            private Camera _currentCamera;

            public FuelSelector(UiElement p_uiElement, SmeltingUISFXCollection p_sfxCollection, Camera p_camera)
            {
                _uiElement = p_uiElement;
                _sfxCollection = p_sfxCollection;
                _currentCamera = p_camera;
                _btnConfirm = _uiElement.GetReference<Button>("Btn_Confirm");
                _btnCancel = _uiElement.GetReference<Button>("Btn_Cancel");
            }

            public void Open(List<ItemStack> p_fuelStacks)
            {
                // Listeners are attached on each Open and removed in Close, so they are live only
                // while the selector is shown.
                _btnCancel.onClick.AddListener(ClickedCancelHandler);
                _btnConfirm.onClick.AddListener(ClickedConfirmHandler);
                CreateElements(p_fuelStacks);
                _uiElement.Transform.gameObject.SetActive(true);
                // Reset on every opening, because the previous selection and lock state belonged
                // to rows that Close destroyed.
                _areElementsDisabled = false;
                _selectedController = null;
            }

            public void Close()
            {
                OnConfirmed = null;

                _btnCancel.onClick.RemoveListener(ClickedCancelHandler);
                _btnConfirm.onClick.RemoveListener(ClickedConfirmHandler);
                _uiElement.Transform.gameObject.SetActive(false);
                _uiElement.DestroyAllRuntimeElements();
            }

            private void ClickedCancelHandler()
            {
                _sfxCollection.CancelButtonSFX?.Post(_currentCamera.gameObject);
                Close();
            }

            private void ClickedConfirmHandler()
            {
                // Confirming when no row has been touched does nothing and leaves the selector
                // open.
                if (_selectedController == null)
                {
                    return;
                }

                _sfxCollection.ConfirmButtonSFX?.Post(_currentCamera.gameObject);
                OnConfirmed?.Invoke(_selectedController.Item, _selectedController.Value);
                Close();
            }

            private void ClickedPlusButton(FuelUiItem p_controller)
            {
                // A click on another row is ignored while the selected row still holds a nonzero
                // count. For example, with row A at 2, pressing plus on row B returns false and B
                // stays unchanged.
                if (!SelectElement(p_controller))
                {
                    return;
                }

                _sfxCollection.ChangeAmountButtonSFX?.Post(_currentCamera.gameObject);

                _selectedController.IncreaseCounter();
                // Locks the other rows on the first step above zero; later increments skip this
                // block because the flag is already set.
                if (_selectedController.Value > 0 && !_areElementsDisabled)
                {
                    DisableElementsExcept(_selectedController);
                    _areElementsDisabled = true;
                }
            }

            private void ClickedMinusButton(FuelUiItem p_controller)
            {
                if (!SelectElement(p_controller))
                {
                    return;
                }

                _sfxCollection.ChangeAmountButtonSFX?.Post(_currentCamera.gameObject);

                _selectedController.DecreaseCounter();
                // Example: a row at 1 goes to 0 with minus, so every row becomes usable again and
                // any row can be selected next.
                if (_selectedController.Value <= 0 && _areElementsDisabled)
                {
                    EnableElements();
                    _areElementsDisabled = false;
                }
            }

            private void CreateElements(List<ItemStack> p_fuelStacks)
            {
                foreach (ItemStack stack in p_fuelStacks)
                {
                    CreateElement(stack.Item, stack.Amount);
                }
            }

            private void CreateElement(Item p_item, int p_amount)
            {
                RectTransform element = _uiElement.AddRuntimeElement();
                FuelUiItem controller = element.GetComponent<FuelUiItem>();
                controller.UpdateValues(p_item, p_amount);

                // Each lambda captures its own row's controller, so one handler method serves
                // every row.
                controller.PlusButton.onClick.AddListener(() => ClickedPlusButton(controller));
                controller.MinusButton.onClick.AddListener(() => ClickedMinusButton(controller));
            }

            private bool SelectElement(FuelUiItem p_controller)
            {
                // Selection may move only when nothing is selected, when the same row is clicked,
                // or when the current row is back at zero.
                if (_selectedController != null && _selectedController != p_controller && _selectedController.Value != 0)
                {
                    return false;
                }

                _selectedController = p_controller;
                return true;
            }

            private void DisableElementsExcept(FuelUiItem p_controller)
            {
                foreach (RectTransform element in _uiElement.RuntimeElements)
                {
                    FuelUiItem controller = element.GetComponent<FuelUiItem>();
                    if (controller == p_controller)
                    {
                        controller.Enable();
                    }
                    else
                    {
                        controller.Disable();
                    }
                }
            }

            private void EnableElements()
            {
                foreach (RectTransform element in _uiElement.RuntimeElements)
                {
                    element.GetComponent<FuelUiItem>().Enable();
                }
            }
        }
    }
}
