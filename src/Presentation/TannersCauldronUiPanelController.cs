/*
 * Drives the cauldron work-station panel for the player. When the player's work station switches
 * to a cauldron stage, it hides the HUD and freezes movement on stage start. After the start
 * animation it shows the panel with cursor and close-input handling. Resource buttons run the
 * matching recipe and fade the panel until the configured action animation ends, while the fuel
 * area shows the fuel slot each frame. Fuel can be returned to the inventory or loaded through a
 * popup, whose shared selection object lets only one fuel row hold an amount at a time. Closing
 * clears the popup first, then leaves the stage and restores HUD, movement and cursor.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class TannersCauldronUiPanelController : PanelController
    {
        /// <summary>
        /// Takes the first fuel database of that type and caches Camera.main, whose game object
        /// every sound effect is posted on. It adds a callback that answers with this panel's
        /// current IsActive.
        /// </summary>
        public TannersCauldronUiPanelController(
            ref PanelControllerBaseData p_baseData,
            TannersCauldronUISFXCollection p_sfxCollection)
            : base(ref p_baseData)
        {
            _sfxCollection = p_sfxCollection;

            _currentCamera = Camera.main;

            _selectedFuelPopupResource = new SelectedFuelPopupResource();

            _fuelResourceDatabase = SceneContainer.Project.Databases
                .GetDatabasesOfType<WorkStationFuelResourceDatabaseSO>(true)[0];

            _inputSceneManager =
                SceneContainer.GetElement<IInputSceneManager>(true);

            _inputSceneManager.EnableUiInput += () => IsActive;
        }

        /// <summary>
        /// Resolves player-level managers and panel references before wiring any handlers. Panel
        /// element 1 holds the resource buttons and fuel controls, and element 2 holds the fuel
        /// popup.
        /// </summary>
        public override void OnStart()
        {
            _movementPlayerManager =
                SceneContainer.Project.Player.GetElement<IMovementPlayerManager>(true);

            _inventoryPlayerManager =
                SceneContainer.Project.Player.GetElement<IInventoryObjectManager>(true);

            _userPlayerManager =
                SceneContainer.Project.Player.GetElement<IWorkStationUserPlayerManager>(true);

            var l_uiSceneManager =
                SceneContainer.GetElement<IUiSceneManager>(true);

            _hudController = l_uiSceneManager.GetPanel<HUDPanelController>();

            _workStationUserManager =
                SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>(true);
            _workStationUserManager.OnStageChanged += StageChangedHandler;

            _buttons = PanelReferences.PanelElements[1]
                .GetAllReferencesOfType<TannersCauldronResourceButton>();

            // Each iteration's lambda captures its own l_button, so every click passes that
            // button's resource.
            foreach (var l_button in _buttons)
                l_button.Button.onClick
                    .AddListener(() => UseButtonHandler(l_button.Resource));

            _takeFuelButton =
                PanelReferences.PanelElements[1].GetReference<Button>("Take_Fuel_Button");

            _selectFuelButton =
                PanelReferences.PanelElements[1].GetReference<Button>("Select_Fuel_Button");

            _fuelIcon =
                PanelReferences.PanelElements[1].GetReference<Image>("Fuel_Icon");

            _emptyFuelIcon =
                PanelReferences.PanelElements[1].GetReference<Image>("Fuel_Empty_Icon");

            _fuelFill =
                PanelReferences.PanelElements[1].GetReference<Image>("Fuel_Fill");

            _fuelAmount =
                PanelReferences.PanelElements[1].GetReference<TextMeshProUGUI>("Fuel_Amount");

            _popupGO = PanelReferences.PanelElements[2].Transform.gameObject;

            _confirmPopupButton =
                PanelReferences.PanelElements[2].GetReference<Button>("Confirm_Button");

            _cancelPopupButton =
                PanelReferences.PanelElements[2].GetReference<Button>("Cancel_Button");

            // Events
            _takeFuelButton.onClick
                .AddListener(() => TakeFuelButtonHandler(true));

            _selectFuelButton.onClick
                .AddListener(SelectButtonHandler);

            _confirmPopupButton.onClick
                .AddListener(ConfirmPopupButtonHandler);

            _cancelPopupButton.onClick
                .AddListener(CancelPopupButtonHandler);
        }

        /// <summary>
        /// Fuel display is refreshed every frame, but only while the panel is active.
        /// </summary>
        public override void OnUpdate()
        {
            if (!IsActive)
                return;

            RefreshFuelInfo();
        }

        public override void DeactivationLogic()
        {
            SetCursorAvailability(false);
        }

        /// <summary>
        /// Ignores stage managers of other types. Removing before adding keeps StageStartedHandler
        /// subscribed at most once if the same stage is reported again.
        /// </summary>
        private void StageChangedHandler(IWorkStationStageManager p_stageManager)
        {
            if (p_stageManager is not TannersCauldronStageManager l_stageManager)
                return;

            _stageManager = l_stageManager;

            _stageManager.OnStarted -= StageStartedHandler;
            _stageManager.OnStarted += StageStartedHandler;

            _hudController.ShowHidePanel(false, false);

            RefreshButtonsAvailability();
        }

        /// <summary>
        /// A one-shot handler that unsubscribes itself. It freezes the player and defers showing
        /// the panel until the player's start animation finishes.
        /// </summary>
        private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
        {
            _stageManager.OnStarted -= StageStartedHandler;

            _hudController.ShowHidePanel(false, false);

            _movementPlayerManager.ToggleFreeze(true);
            _userPlayerManager.OnStartAnimationEnded += StartAnimationEndedHandler;

            return false;
        }

        /// <summary>
        /// Also one-shot. From here on, the close-panel input routes to InputEscapeHandler.
        /// </summary>
        private void StartAnimationEndedHandler()
        {
            _userPlayerManager.OnStartAnimationEnded -= StartAnimationEndedHandler;
            SetCursorAvailability(true);
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
            ShowHidePanel(true);
        }

        /// <summary>
        /// Undoes every subscription made during the stage; removing a handler that is not
        /// subscribed does nothing. _stageManager is cleared last because the steps above still use
        /// it, and once it is null RefreshFuelInfo stops.
        /// </summary>
        private void ExitStage()
        {
            _stageManager.OnStarted -= StageStartedHandler;

            _userPlayerManager.OnStartAnimationEnded -= StartAnimationEndedHandler;
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;

            _hudController.ShowHidePanel(true);

            ShowHidePanel(false, true);
            _movementPlayerManager.ToggleFreeze(false);
            _movementPlayerManager.DisableCrouch();
            SetCursorAvailability(false);

            _stageManager.StageAnimatorManager.OnAnimationEnded -=
                FinishProcessAnimationHandler;
            _stageManager.ExitInteraction();

            _stageManager = null;
        }

        /// <summary>
        /// A button is enabled only if the player holds at least one of its resource (a missing
        /// stack counts as 0) and the stage reports CanAddToProduction. Disabled buttons get gray
        /// text.
        /// </summary>
        private void RefreshButtonsAvailability()
        {
            for (var l_i = 0; l_i < _buttons.Length; l_i++)
            {
                var l_stack = _inventoryPlayerManager.GetStack(_buttons[l_i].Resource);
                var l_availableAmount = l_stack != null ? l_stack.Amount : 0;

                _buttons[l_i].ResetHighlight();

                _buttons[l_i].Text.SetText(_buttons[l_i].Resource.Data.Name);
                _buttons[l_i].Button.interactable = l_availableAmount > 0 &&
                    _stageManager.CanAddToProduction;
                _buttons[l_i].Text.color = _buttons[l_i].Button.interactable
                    ? Color.white
                    : Color.gray;
            }
        }

        /// <summary>
        /// Ignored while an action animation is playing. The finish handler is subscribed before
        /// ProcessRecipe so an animation-ended event raised during that call is not missed. Only
        /// the first recipe whose resource matches is processed. Buttons are refreshed afterwards
        /// so they reflect the changed inventory.
        /// </summary>
        private void UseButtonHandler(ItemSchemeSO p_resourceItem)
        {
            if (_onActionAnimation)
                return;

            _sfxCollection.UseResourceButtonSFX?.Post(_currentCamera.gameObject);
            PanelReferences.CanvasGroup.DOFade(0, .4f);
            SetCursorAvailability(false);
            _onActionAnimation = true;

            _stageManager.StageAnimatorManager.OnAnimationEnded +=
                FinishProcessAnimationHandler;

            foreach (var l_recipe in _stageManager.Config.Recipes)
            {
                if (l_recipe.Resource != p_resourceItem)
                    continue;

                _stageManager.ProcessRecipe(l_recipe);
                break;
            }

            RefreshButtonsAvailability();
        }

        /// <summary>
        /// Only the end of the configured action animation restores the panel. Other animation
        /// names leave the subscription in place and the panel faded.
        /// </summary>
        private void FinishProcessAnimationHandler(string p_animationName)
        {
            if (p_animationName != _stageManager.Config.AnimationAction.ElementName)
                return;

            SetCursorAvailability(true);
            PanelReferences.CanvasGroup.DOFade(1, .3f);
            _onActionAnimation = false;
            _stageManager.StageAnimatorManager.OnAnimationEnded -=
                FinishProcessAnimationHandler;
        }

        private void RefreshFuelInfo()
        {
            if (_stageManager == null)
                return;

            var l_fuelController = _stageManager.FuelController;

            // With an empty slot, the icon and amount are hidden, but the fill bar still shows
            // GetFuelValue.
            if (l_fuelController.FuelSlot.Resource == null)
            {
                _emptyFuelIcon.gameObject.SetActive(true);
                _fuelIcon.gameObject.SetActive(false);
                _fuelAmount.gameObject.SetActive(false);
                _fuelFill.fillAmount = l_fuelController.GetFuelValue();

                return;
            }

            _emptyFuelIcon.gameObject.SetActive(false);
            _fuelIcon.gameObject.SetActive(true);
            _fuelAmount.gameObject.SetActive(true);

            _fuelAmount.SetText(l_fuelController.FuelSlot.Amount.ToString());
            _fuelFill.fillAmount = l_fuelController.GetFuelValue();
            _fuelIcon.sprite = l_fuelController.FuelSlot.Resource.ItemScheme.Data.Icon;
        }

        /// <summary>
        /// Moves the whole slot amount back into the inventory, then empties the slot. The confirm
        /// handler calls this with p_playSFX false so only the confirm sound plays.
        /// </summary>
        private void TakeFuelButtonHandler(bool p_playSFX)
        {
            if (_onActionAnimation)
                return;

            if (p_playSFX)
                _sfxCollection.TakeFuelButtonSFX?.Post(_currentCamera.gameObject);

            var l_fuelController = _stageManager.FuelController;

            if (l_fuelController.FuelSlot.Resource != null)
            {
                _inventoryPlayerManager.Add(
                    l_fuelController.FuelSlot.Resource.ItemScheme,
                    "",
                    l_fuelController.FuelSlot.Amount);

                l_fuelController.FuelSlot.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the popup on every open so stock counts are current. Events are cleared before
        /// Item is set to null, so nothing from the previous build fires for rows that were
        /// destroyed.
        /// </summary>
        private void CreatePopupContent()
        {
            PanelReferences.PanelElements[2].DestroyAllRuntimeElements();
            _selectedFuelPopupResource.ClearEvents();
            _selectedFuelPopupResource.Item = null;
            _selectedFuelPopupResource.Amount = 0;

            _confirmPopupButton.interactable = false;

            foreach (var l_resource in _fuelResourceDatabase.Elements)
            {
                var l_popupRefs = PanelReferences.PanelElements[2]
                    .AddRuntimeElement()
                    .GetComponent<TannersCauldronPopupFuelRefs>();

                var l_stack =
                    _inventoryPlayerManager.GetStack(l_resource.ItemScheme);
                var l_stackAmount = l_stack != null ? l_stack.Amount : 0;

                // Rows start at "0/stock", for example "0/5".
                l_popupRefs.AmountText.SetText($"{_selectedFuelPopupResource.Amount}" +
                    $"/{l_stackAmount}");
                l_popupRefs.ItemName.SetText(l_resource.ItemScheme.Data.Name);
                l_popupRefs.Icon.sprite = l_resource.ItemScheme.Data.Icon;

                l_popupRefs.LeftArrow.interactable = false;
                // Decrementing to 0 makes the Amount setter null Item, which raises
                // OnNulledResource and reopens every row's arrows.
                l_popupRefs.LeftArrow.onClick.AddListener(() =>
                {
                    _selectedFuelPopupResource.Amount--;
                    _sfxCollection.ChangeValueButtonSFX?.Post(_currentCamera.gameObject);
                    l_popupRefs.RightArrow.interactable = true;
                    l_popupRefs.LeftArrow.interactable =
                        _selectedFuelPopupResource.Amount > 0;
                    l_popupRefs.AmountText.SetText($"{_selectedFuelPopupResource.Amount}" +
                        $"/{l_stackAmount}");
                });

                // Rows with no stock start with both arrows disabled.
                l_popupRefs.RightArrow.interactable =
                    _selectedFuelPopupResource.Amount < l_stackAmount;

                // Item is set before the increment: selecting a new fuel resets the amount to 0
                // and raises OnSelectedResource, then the increment makes it 1. Example with stock
                // 1: after the click the right arrow disables because 1 < 1 is false.
                l_popupRefs.RightArrow.onClick.AddListener(() =>
                {
                    _selectedFuelPopupResource.Item = l_resource.ItemScheme;
                    _selectedFuelPopupResource.Amount++;
                    _sfxCollection.ChangeValueButtonSFX?.Post(_currentCamera.gameObject);
                    l_popupRefs.LeftArrow.interactable = true;
                    l_popupRefs.RightArrow.interactable =
                        _selectedFuelPopupResource.Amount < l_stackAmount;
                    l_popupRefs.AmountText.SetText($"{_selectedFuelPopupResource.Amount}" +
                        $"/{l_stackAmount}");
                });

                // After a reset the amount is 0, so left arrows turn off and right arrows turn on
                // wherever stock remains.
                _selectedFuelPopupResource.OnNulledResource += () =>
                {
                    l_popupRefs.LeftArrow.interactable =
                        _selectedFuelPopupResource.Amount > 0;
                    l_popupRefs.RightArrow.interactable =
                        _selectedFuelPopupResource.Amount < l_stackAmount;
                };

                // Locks every row except the selected one, so only one fuel type is picked per
                // confirmation.
                _selectedFuelPopupResource.OnSelectedResource += () =>
                {
                    l_popupRefs.LeftArrow.interactable = l_popupRefs.LeftArrow.interactable &&
                        _selectedFuelPopupResource.Item == l_resource.ItemScheme;

                    l_popupRefs.RightArrow.interactable = _selectedFuelPopupResource.Amount <
                        l_stackAmount && _selectedFuelPopupResource.Item ==
                        l_resource.ItemScheme;
                };
            }

            // Subscribed after the row handlers, so Confirm is enabled exactly while some fuel is
            // selected.
            _selectedFuelPopupResource.OnNulledResource += () =>
            {
                _confirmPopupButton.interactable = false;
            };

            _selectedFuelPopupResource.OnSelectedResource += () =>
            {
                _confirmPopupButton.interactable = true;
            };
        }

        /// <summary>
        /// Blocked during the action animation, like the other buttons.
        /// </summary>
        private void SelectButtonHandler()
        {
            if (_onActionAnimation)
                return;

            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            CreatePopupContent();
            _popupGO.SetActive(true);
        }

        /// <summary>
        /// If the slot holds a different fuel, that fuel goes back to the inventory first. A
        /// matching fuel is added on top of the current amount. Fuel reaches the slot only if the
        /// inventory removal succeeds, looked up in the fuel database by the item's ElementID.
        /// </summary>
        private void ConfirmPopupButtonHandler()
        {
            _sfxCollection.ConfirmButtonSFX?.Post(_currentCamera.gameObject);
            _popupGO.SetActive(false);
            var l_fuelController = _stageManager.FuelController;

            if (l_fuelController.FuelSlot.Resource != null &&
                l_fuelController.FuelSlot.Resource.ItemScheme !=
                _selectedFuelPopupResource.Item)
            {
                TakeFuelButtonHandler(false);
            }

            if (!_inventoryPlayerManager.Remove(
                _selectedFuelPopupResource.Item,
                "",
                _selectedFuelPopupResource.Amount)
            )
                return;

            l_fuelController.AddResource(
                _fuelResourceDatabase.GetResourceByItemID(
                    _selectedFuelPopupResource.Item.ElementID),
                _selectedFuelPopupResource.Amount);
        }

        /// <summary>
        /// Only hides the popup; the next open rebuilds and resets the selection.
        /// </summary>
        private void CancelPopupButtonHandler()
        {
            _sfxCollection.CancelButtonSFX?.Post(_currentCamera.gameObject);
            _popupGO.SetActive(false);
        }

        /// <summary>
        /// Ignored during the action animation. The close input first dismisses an open popup, and
        /// only a second press leaves the stage.
        /// </summary>
        private void InputEscapeHandler()
        {
            if (_onActionAnimation)
                return;

            if (_popupGO.activeInHierarchy)
            {
                _popupGO.SetActive(false);
                return;
            }

            ExitStage();
        }

        private partial class SelectedFuelPopupResource
        {
            /// <summary>
            /// Setting null zeroes the amount and raises OnNulledResource every time. Re-setting
            /// the same item does nothing. A different item restarts the amount at 0 and raises
            /// OnSelectedResource.
            /// </summary>
            public ItemSchemeSO Item
            {
                get => _item;
                set
                {
                    if (value == null)
                    {
                        _amount = 0;
                        _item = null;
                        OnNulledResource?.Invoke();
                        return;
                    }

                    if (_item != value)
                    {
                        _amount = 0;
                        _item = value;
                        OnSelectedResource?.Invoke();
                    }
                }
            }

            /// <summary>
            /// Negative values clamp to 0, and any result of 0 clears Item and raises
            /// OnNulledResource. For example, Amount 1 minus 1 unselects the fuel.
            /// </summary>
            public int Amount
            {
                get => _amount;
                set
                {
                    _amount = Math.Max(0, value);

                    if (_amount == 0)
                        Item = null;
                }
            }

            public event Action OnNulledResource;
            public event Action OnSelectedResource;

            /// <summary>
            /// Drops all subscribers, including handlers that reference popup rows from earlier
            /// builds.
            /// </summary>
            public void ClearEvents()
            {
                OnNulledResource = null;
                OnSelectedResource = null;
            }
        }
    }
}
