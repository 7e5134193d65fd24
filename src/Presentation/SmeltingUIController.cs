/*
 * Drives the smelting work-station panel: it opens when the player's work-station user switches to
 * a smelting stage, and it closes on the escape command. Open subscribes the panel to that stage's
 * processing, broken and exited events and to the events of the scheme column, summary column and
 * fuel slot, and Close unsubscribes all of them. Clicks on the sorting labels reorder the scheme
 * list and mirror that order in the scene hierarchy. Confirming the summary builds orders and
 * starts processing only if the stage accepts the transaction. Fuel added or cleared moves items
 * between the fuel controller and the items helper, and both then refresh and re-sort the schemes.
 */
namespace ElleLia.VF.Production.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Architecture.Logic.Containers;
    using Core.Input.Logic;
    using Core.UI.Logic;
    using Data;
    using DateTime.Logic;
    using Helpers;
    using Logic;
    using Settlement.Data;
    using Settlement.Logic;
    using TMPro;
    using UI.Presentation;
    using UnityEngine;
    using UnityEngine.UI;

    public partial class SmeltingUIController : PanelController
    {
        #region Constructors

        public SmeltingUIController(ref PanelControllerBaseData p_baseData, SmeltingUISFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            // Scene services are resolved here so that OnStart and the per-frame update can use
            // them. Camera.main is cached once, and every sound effect is posted on that camera's
            // game object.
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
            _dateTimeSceneManager = SceneContainer.GetElement<IDateTimeSceneManager>();
            _sfxCollection = p_sfxCollection;

            _currentCamera = Camera.main;

            // Adds a callback to the input manager's EnableUiInput that reports this panel's
            // IsActive at the moment it is called.
            _inputSceneManager.EnableUiInput += () => IsActive;
        }

        #endregion


        #region Controller implementation

        public override void OnStart()
        {
            // Per-scene managers are resolved in OnStart rather than in the constructor. The
            // player's inventory and work-station user come from the project's player container.
            IUiSceneManager uiSceneManager = SceneContainer.GetElement<IUiSceneManager>();
            IStorageSceneManager storageSceneManager = SceneContainer.GetElement<IStorageSceneManager>();
            Items.Inventory.Logic.IInventoryObjectManager inventory = SceneContainer.Project.Player.GetElement<Items.Inventory.Logic.IInventoryObjectManager>();

            _workStationsSceneManager = SceneContainer.GetElement<IWorkStationsSceneManager>();
            _workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>();

            // This subscription is the only route by which the panel opens, and OnDispose removes
            // it.
            _workStationUserManager.OnStageChanged += StageChangedHandler;

            _itemsHelper = new ItemsHelper(storageSceneManager, inventory);

            // The panel element indices fix which prefab part each sub-controller drives: 1 is the
            // schemes, 2, 6 and 7 are the summary, 3 is the fuel selector, 4 is the cancel box and
            // 8 is the item info. Index 5 holds the sorting labels.
            _schemesColumnController = new SmeltingPresentation.SchemesColumn(_dateTimeSceneManager, PanelReferences.PanelElements[1], _itemsHelper, _sfxCollection, _currentCamera);
            _summaryColumnController = new SmeltingPresentation.SummaryColumn(_dateTimeSceneManager, PanelReferences.PanelElements[2], PanelReferences.PanelElements[6], PanelReferences.PanelElements[7], _sfxCollection, _currentCamera, 8);
            _fuelSelectorController = new SmeltingPresentation.FuelSelector(PanelReferences.PanelElements[3], _sfxCollection, _currentCamera);
            _cancelMessageController = new SmeltingPresentation.CancelMessageBox(PanelReferences.PanelElements[4], _sfxCollection, _currentCamera);
            _itemInfo = PanelReferences.PanelElements[8];

            _hudController = uiSceneManager.GetPanel<HUDPanelController>();

            InitializeSortingLabels();
        }

        public override void OnDispose()
        {
            // The fuel selector is not disposed here, only the other three sub-controllers.
            _workStationUserManager.OnStageChanged -= StageChangedHandler;

            _schemesColumnController.Dispose();
            _summaryColumnController.Dispose();
            _cancelMessageController.Dispose();
        }

        public override void PreActivationLogic()
        {
            base.PreActivationLogic();

            // force is true so that a repeated Default does not toggle the direction. This resets
            // the sort to Default on every activation, shows the Default arrow pointing up and
            // plays no click sound.
            SetSorting(SmelterMaterialSortingType.Default, true, false);
            SetCursorAvailability(true);
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();

            SubscribeInputCommands();

            // The item info stays hidden until a scheme is first changed, and the HUD is hidden
            // while the panel is shown.
            _itemInfo.Transform.gameObject.SetActive(false);
            _hudController.ShowHidePanel(false, false);
        }

        private void SubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
        }

        private void InitializeSortingLabels()
        {
            // Labels are later indexed by casting SmelterMaterialSortingType to int. These
            // references must therefore be ordered so that index i holds the label for enum value
            // i, and a label for Default must exist.
            SmeltingUISortingLabelRef[] sortingLabelRefs = PanelReferences.PanelElements[5].GetAllReferencesOfType<SmeltingUISortingLabelRef>().ToArray();
            _labels = new SortingLabel[sortingLabelRefs.Length];

            for (int i = 0; i < _labels.Length; i++)
            {
                _labels[i] = new SortingLabel {SortingType = sortingLabelRefs[i].Sorting, Button = sortingLabelRefs[i].Button, Arrow = sortingLabelRefs[i].Arrow};

                _labels[i].Arrow.gameObject.SetActive(false);

                // The sorting type is copied into a local so that each button's lambda captures
                // its own value.
                SmelterMaterialSortingType sorting = _labels[i].SortingType;

                // Clearing the listeners first keeps a repeated initialization from stacking click
                // handlers.
                _labels[i].Button.onClick.RemoveAllListeners();
                _labels[i].Button.onClick.AddListener(() =>
                {
                    SetSorting(sorting);
                });
            }
        }

        /// <summary>
        /// Clicking the same label cycles through three states. Example with Name: the first click
        /// selects Name with _ascendingSorting false. The second click finds the same type and is
        /// not forced, so it flips to true, mirrors the arrow and re-sorts. The third click finds
        /// the same type while ascending, which swaps the request to Default, and Default then
        /// becomes the active type.
        /// </summary>
        private void SetSorting(SmelterMaterialSortingType p_sortingType, bool p_force = false, bool p_playSFX = true)
        {
            if (p_playSFX)
            {
                _sfxCollection.SortButtonSFX?.Post(_currentCamera.gameObject);
            }

            // Turns a third click on the active label into a return to the Default order.
            if (_currentSortingType == p_sortingType && _ascendingSorting)
            {
                p_sortingType = SmelterMaterialSortingType.Default;
                _ascendingSorting = false;
            }

            if (_currentSortingType == p_sortingType && !p_force)
            {
                _ascendingSorting = !_ascendingSorting;

                ReverseSortingArrow();
                UpdateSlotsWithCurrentSorting();
                return;
            }

            // Switching to another type always restarts in the non-ascending direction. The arrow
            // is reset to a positive Y scale so that it does not keep the flip from the previous
            // type.
            _ascendingSorting = false;

            _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(false);

            _currentSortingType = p_sortingType;

            Vector3 scale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
            _labels[(int)_currentSortingType].Arrow.transform.localScale = new Vector3(scale.x, 1f, scale.z);
            _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(true);

            UpdateSlotsWithCurrentSorting();
        }

        private void ReverseSortingArrow()
        {
            // The Y scale is negated to mirror the arrow, so each call toggles its orientation.
            Vector3 scale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
            _labels[(int)_currentSortingType].Arrow.transform.localScale = new Vector3(scale.x, -scale.y, scale.z);
        }

        private void UpdateSlotsWithCurrentSorting()
        {
            // An enum value without a case throws here.
            switch (_currentSortingType)
            {
                case SmelterMaterialSortingType.Name:
                    SortByName();
                    break;
                case SmelterMaterialSortingType.Cost:
                    SortByCost();
                    break;
                case SmelterMaterialSortingType.Time:
                    SortByTime();
                    break;
                case SmelterMaterialSortingType.Default:
                    SortByDefaultList();
                    break;
                default: throw new ArgumentOutOfRangeException();
            }

            // The sorted list is mirrored into the transform order, so the on-screen order follows
            // the Schemes list.
            int idx = 0;
            foreach (SmeltingUiScheme scheme in _schemesColumnController.Schemes)
            {
                scheme.transform.SetSiblingIndex(idx);
                idx++;
            }
        }

        /// <summary>
        /// OrderByDescending on the interactable flag always puts usable schemes ahead of unusable
        /// ones. With _ascendingSorting false, names run in ascending order, and true reverses it.
        /// </summary>
        private void SortByName()
        {
            _schemesColumnController.Schemes = _ascendingSorting
                ? _schemesColumnController.Schemes
                    .OrderByDescending(x => x.SchemeButton.interactable)
                    .ThenByDescending(x => x.Scheme.ItemScheme.Data.Name)
                    .ToList()
                : _schemesColumnController.Schemes
                    .OrderByDescending(x => x.SchemeButton.interactable)
                    .ThenBy(x => x.Scheme.ItemScheme.Data.Name)
                    .ToList();
        }

        /// <summary>
        /// Unlike name sorting, a false _ascendingSorting here puts the highest materials value
        /// first, and true puts the lowest first.
        /// </summary>
        private void SortByCost()
        {
            _schemesColumnController.Schemes = _ascendingSorting
                ? _schemesColumnController.Schemes
                    .OrderByDescending(x => x.SchemeButton.interactable)
                    .ThenBy(x => x.GetMaterialsValue())
                    .ToList()
                : _schemesColumnController.Schemes
                    .OrderByDescending(x => x.SchemeButton.interactable)
                    .ThenByDescending(x => x.GetMaterialsValue())
                    .ToList();
        }

        /// <summary>
        /// Orders by production time with the same direction rule as cost: false gives the longest
        /// first.
        /// </summary>
        private void SortByTime()
        {
            _schemesColumnController.Schemes = _ascendingSorting
                ? _schemesColumnController.Schemes
                    .OrderByDescending(x => x.SchemeButton.interactable)
                    .ThenBy(x => x.Scheme.ProductionTime)
                    .ToList()
                : _schemesColumnController.Schemes
                    .OrderByDescending(x => x.SchemeButton.interactable)
                    .ThenByDescending(x => x.Scheme.ProductionTime)
                    .ToList();
        }

        private void SortByDefaultList()
        {
            // A fresh list is built from OriginSchemes, so later sorts of Schemes leave the
            // original order intact.
            _schemesColumnController.Schemes = _schemesColumnController.OriginSchemes.ToList();
        }

        public override void OnUpdate()
        {
            // _smeltingManager is null from Close until the next smelting stage opens the panel,
            // and this early return covers that gap.
            if (!IsActive || _smeltingManager == null) return;

            _summaryColumnController.FuelSlot.Update();

            if (_smeltingManager.IsProcessing)
            {
                // The countdown is refreshed only while the stage is processing, with its Time
                // converted to float.
                _summaryColumnController.UpdateTime((float)_smeltingManager.Time);
            }
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();

            // Mirrors ActivationLogic: the escape binding is removed, the cursor is released and
            // the HUD is shown again.
            UnsubscribeInputCommands();
            SetCursorAvailability(false);

            _hudController.ShowHidePanel(true, false);
        }

        private void UnsubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
        }

        private void InputEscapeHandler()
        {
            // Escape leaves the work-station interaction and then tears down the panel.
            _smeltingManager.ExitInteraction();
            Close();
        }

        private void Open()
        {
            _smeltingManager.OnProcessing += ProcessingStageHandler;
            _smeltingManager.OnBroken += BrokenStageHandler;
            _smeltingManager.OnExited += ExitedStageHandler;

            // When the panel opens onto a smelter that is already running, the processing handler
            // is called directly so the summary timer starts even though OnProcessing fired
            // earlier.
            if (_smeltingManager.IsProcessing)
            {
                ProcessingStageHandler(_smeltingManager);
            }

            _schemesColumnController.CreateElements(_workStationsSceneManager, _smeltingManager.AvailableSchemes);
            _schemesColumnController.OnSchemeChanged += SchemeChangedHandler;
            _schemesColumnController.OnSchemeSelected += SchemeSelectedHandler;

            // The summary rows are kept only while a process is running. Otherwise they are
            // cleared and any running timer is stopped.
            if (!_smeltingManager.IsProcessing)
                _summaryColumnController.RemoveElements();

            if (_summaryColumnController.IsStarted && !_smeltingManager.IsProcessing)
            {
                _summaryColumnController.Stop();
            }

            // Cached orders on an idle smelter put the panel into the pour state. For example, if
            // HasCachedOrders is true and IsProcessing is false, the pour control is shown and
            // scheme selection is disabled.
            bool readyToPour = _smeltingManager.HasCachedOrders() && !_smeltingManager.IsProcessing;

            _summaryColumnController.ToggleReadyToPour(readyToPour);
            _schemesColumnController.ToggleElements(!readyToPour);

            _summaryColumnController.OnConfirmed += ConfirmedClickedHandler;
            _summaryColumnController.OnCanceled += CanceledClickedHandler;

            // The fuel slot is bound to this stage's fuel controller before the slot events are
            // attached.
            _summaryColumnController.FuelSlot.Update(_smeltingManager.FuelController);
            _summaryColumnController.FuelSlot.OnClicked += FuelSlotClickedHandler;
            _summaryColumnController.FuelSlot.OnCleared += FuelSlotClearedHandler;

            ShowHidePanel(true, false);
        }

        private void Close()
        {
            // Every handler attached in Open is removed here so that a later Open for another
            // stage does not double-subscribe.
            _schemesColumnController.OnSchemeChanged -= SchemeChangedHandler;
            _schemesColumnController.OnSchemeSelected -= SchemeSelectedHandler;

            _summaryColumnController.OnConfirmed -= ConfirmedClickedHandler;
            _summaryColumnController.OnCanceled -= CanceledClickedHandler;

            _summaryColumnController.FuelSlot.OnClicked -= FuelSlotClickedHandler;
            _summaryColumnController.FuelSlot.OnCleared -= FuelSlotClearedHandler;

            _smeltingManager.OnProcessing -= ProcessingStageHandler;
            _smeltingManager.OnBroken -= BrokenStageHandler;
            _smeltingManager.OnExited -= ExitedStageHandler;

            _smeltingManager.ExitInteraction();
            // Clearing the reference stops OnUpdate and marks the panel as having no active stage.
            _smeltingManager = null;

            ShowHidePanel(false, false);
        }

        private void SchemeChangedHandler(SmeltingUiScheme p_schemeController)
        {
            _itemInfo.Transform.gameObject.SetActive(true);

            // Shows the item produced by the hovered or changed scheme: its icon, localized name,
            // description, weight and the value from GetValue.
            _itemInfo.GetReference<Image>("Icon").sprite = p_schemeController.Scheme.ItemScheme.Data.Icon;
            _itemInfo.GetReference<TextMeshProUGUI>("Name").text = p_schemeController.Scheme.ItemScheme.Data.LocalizedName.GetLocalizedString();
            _itemInfo.GetReference<TextMeshProUGUI>("Description").text = p_schemeController.Scheme.ItemScheme.Data.LocalizedDescription.GetLocalizedString();
            _itemInfo.GetReference<TextMeshProUGUI>("Weight").text = $"{p_schemeController.Scheme.ItemScheme.Data.Weight}";
            _itemInfo.GetReference<TextMeshProUGUI>("Value").text = $"{p_schemeController.Scheme.ItemScheme.GetValue()}";
        }

        private void SchemeSelectedHandler(SmeltingUiScheme p_schemeController)
        {
            _summaryColumnController.CreateElement(p_schemeController.Scheme);
        }

        private void ConfirmedClickedHandler()
        {
            // The orders come from the rows in the summary column. Processing starts only if the
            // stage accepts the transaction.
            SmelterOrder[] orders = _summaryColumnController.CreateOrders();

            if (_smeltingManager.CreateTransaction(orders))
            {
                _smeltingManager.Process();

                // After materials are consumed the schemes are refreshed and re-sorted, because
                // each sort puts interactable schemes first.
                _schemesColumnController.UpdateElements();
                UpdateSlotsWithCurrentSorting();
            }
        }

        private void CanceledClickedHandler()
        {
            // Cancelling does nothing unless a process is running. Otherwise a confirmation box
            // opens, and confirming it breaks the process.
            if (!_smeltingManager.IsProcessing) return;

            _cancelMessageController.Open();
            // A new confirm handler is attached on each cancel click.
            _cancelMessageController.OnConfirmed += () => { _smeltingManager.BreakProcess(); };
        }

        private void FuelSlotClickedHandler()
        {
            // Builds the selector list from the fuel types in the controller's resource database.
            // Types for which the inventory returns no stack are skipped.
            WorkStationFuelResourceSO[] fuelResourceSchemes = _smeltingManager.FuelController.ResourceDatabase.Elements;
            Items.Inventory.Logic.IInventoryObjectManager inventory = SceneContainer.Project.Player.GetElement<Items.Inventory.Logic.IInventoryObjectManager>();

            List<Items.Data.ItemStack> items = new List<Items.Data.ItemStack>();
            foreach (Items.Data.ItemStack item in fuelResourceSchemes.Select(x => inventory.GetStack(x.ItemScheme)))
            {
                if (item is null)
                    continue;

                items.Add(item);
            }

            _fuelSelectorController.Open(items);
            // Confirming moves the chosen amount into the fuel controller and removes the same
            // amount through the items helper, then refreshes and re-sorts the schemes.
            _fuelSelectorController.OnConfirmed += (p_item, p_amount) =>
            {
                _smeltingManager.FuelController.AddResource(p_item, p_amount);

                _itemsHelper.RemoveItem(p_item, p_amount);

                _schemesColumnController.UpdateElements();
                UpdateSlotsWithCurrentSorting();
            };
        }

        private void FuelSlotClearedHandler(Items.Data.ItemSchemeSO p_itemScheme, int p_amount)
        {
            // Cleared fuel returns through the items helper, and the schemes are refreshed because
            // material availability may change.
            _itemsHelper.AddItem(p_itemScheme, p_amount);

            _schemesColumnController.UpdateElements();
            UpdateSlotsWithCurrentSorting();
        }
        #endregion

        #region Stage handling

        private void StageChangedHandler(IWorkStationStageManager p_lastStage)
        {
            // Stage changes to anything other than a smelting stage are ignored, so the panel
            // opens only for smelters. The previous stage argument is not used.
            if (!(_workStationUserManager.Stage is Logic.SmeltingStageManager smeltingManager)) return;

            _smeltingManager = smeltingManager;
            _smeltingManager.OnStarted += StageStartedHandler;
            Open();
        }

        private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
        {
            // Removes itself on the first call, so it runs only once for each stage that was
            // opened, and always returns false.
            _smeltingManager.OnStarted -= StageStartedHandler;

            return false;
        }

        private void ProcessingStageHandler(IWorkStationStageManager _)
        {
            // Starts the summary column's timer display.
            _summaryColumnController.Start();
        }

        private void ExitedStageHandler(IWorkStationStageManager _)
        {
            // On exit the timer stops, the panel switches to the pour state and the scheme list is
            // disabled.
            _summaryColumnController.Stop();
            _summaryColumnController.ToggleReadyToPour(true);
            _schemesColumnController.ToggleElements(false);
        }

        private void BrokenStageHandler(IWorkStationStageManager _)
        {
            // A broken process only stops the timer and leaves the pour and scheme states as they
            // are.
            _summaryColumnController.Stop();
        }
        #endregion
    }
}
