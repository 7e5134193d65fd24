/*
 * Shows the workstation's fuel slot: the slot's item name, icon and amount, plus a fill bar of
 * remaining fuel, and it turns clicks into events. The Update overload with a parameter binds a
 * WorkStationFuelController, moving the OnFueled, OnFuelAdded and OnEmptyFuel subscriptions off
 * any previous controller. The parameterless Update refreshes the fill and needs a controller to
 * be bound already. A left click on an empty slot raises OnClicked; a right click on a filled slot
 * clears it and raises OnCleared with what it held.
 */
using System;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    internal partial class SmeltingPresentation
    {
        internal class FuelSlot
        {
            public event Action OnClicked;
            public event Action<ItemSchemeSO, int> OnCleared;

            private readonly SmeltingUiFuel _references;
            private WorkStationFuelController _fuelController;
            private WorkStationFuelSlot _slot;
            private SmeltingUISFXCollection _sfxCollection;
            private Camera _currentCamera;

            public FuelSlot(SmeltingUiFuel p_references, SmeltingUISFXCollection p_sfxCollection, Camera p_camera)
            {
                _references = p_references;
                _sfxCollection = p_sfxCollection;
                _currentCamera = p_camera;
                _references.OnPointerEntered += PointerEnteredHandler;
                _references.OnPointerExited += PointerExitedHandler;
                _references.OnRightButtonClicked += RightButtonClickedHandler;
                _references.Button.onClick.AddListener(ClickedSlotHandler);
                _references.InitializeSlot();
            }

            public void Dispose()
            {
                if (_fuelController != null)
                {
                    _fuelController.OnFueled -= FueledHandler;
                    _fuelController.OnFuelAdded -= FueledHandler;
                    _fuelController.OnEmptyFuel -= EmptyFuelHandler;
                }

                _references.Dispose();
            }

            public void Update(WorkStationFuelController p_fuelController)
            {
                // Rebinding the same controller is skipped so its handlers are not subscribed
                // twice.
                if (_fuelController == p_fuelController)
                {
                    return;
                }
                
                // Unsubscribing from the old controller stops its events from changing this slot
                // after the switch.
                if (_fuelController != null)
                {
                    _fuelController.OnFueled -= FueledHandler;
                    _fuelController.OnFuelAdded -= FueledHandler;
                    _fuelController.OnEmptyFuel -= EmptyFuelHandler;
                }

                _fuelController = p_fuelController;
                _slot = _fuelController.FuelSlot;
                if (_slot.IsEmpty == false)
                {
                    ItemData data = _slot.Resource.ItemScheme.Data;
                    _references.UpdateValues(data.Name, data.Icon, _slot.Amount);
                }
                else
                {
                    _references.UpdateValues("", null, 0);
                }

                _fuelController.OnFueled += FueledHandler;
                _fuelController.OnFuelAdded += FueledHandler;
                _fuelController.OnEmptyFuel += EmptyFuelHandler;
            }

            public void Update()
            {
                // GetFuelValue is clamped to 0..1 before it reaches the fill. For example, 1.3
                // shows a full bar and -0.2 shows an empty one.
                float value = Mathf.Clamp01(_fuelController.GetFuelValue());
                _references.UpdateFill(value);
            }

            private void ClickedSlotHandler()
            {
                // A left click opens fuel selection only on an empty slot; a filled slot must
                // first be cleared with a right click.
                if (_references.IsEmpty == false)
                {
                    return;
                }

                _sfxCollection.FuelSelectButtonSFX?.Post(_currentCamera.gameObject);
                OnClicked?.Invoke();
            }

            private void PointerEnteredHandler()
            {
            }

            private void PointerExitedHandler()
            {
            }

            private void RightButtonClickedHandler()
            {
                if (_references.IsEmpty)
                {
                    return;
                }

                _sfxCollection.SlotButtonSFX?.Post(_currentCamera.gameObject);

                // The resource and amount are read before Clear so that OnCleared can report what
                // was removed.
                WorkStationFuelResourceSO resource = _slot.Resource;
                int amount = _slot.Amount;
                
                _slot.Clear();

                OnCleared?.Invoke(resource.ItemScheme, amount);
            }

            private void FueledHandler(WorkStationFuelController p_fuelController)
            {
                ItemData data = _slot.Resource.ItemScheme.Data;
                // A fuel event that leaves zero or fewer units shows the slot as empty, instead of
                // showing the item with a zero count.
                if (_slot.Amount <= 0)
                {
                    EmptyFuelHandler(p_fuelController);
                    return;
                }

                _references.UpdateValues(data.Name, data.Icon, _slot.Amount);
            }

            private void EmptyFuelHandler(WorkStationFuelController p_fuelController)
            {
                _references.UpdateValues("", null, 0);
            }
        }
    }
}
