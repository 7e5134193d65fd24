/*
 * Ties the workbench UI to the player's work-station stage. When the player's stage becomes a
 * WorkbenchStageManager, the panel opens with the unlocked schemes, and the left list, the right
 * details panel and the Summary order list then follow scheme changes and selections. A craft
 * request either breaks a running process, or turns the summary into orders, checks the player's
 * inventory against their summed materials and starts a transaction. The crafted, broken and
 * exited events then return the UI to browsing through ResetAfterEndProduce. _workbenchManager is
 * the shared state: StageChangedHandler sets it, Close clears it, and OnUpdate ticks the progress
 * bar only while it is set.
 */
using System.Collections.Generic;
using ElleLia.Helpers;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Workbench.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    public partial class WorkbenchUIController : PanelController
    {
        /// <summary>
        /// This reads through _workbenchManager, so it may only be evaluated while a workbench
        /// stage is open.
        /// </summary>
        private bool _isProcessing => _workbenchManager.IsProcessing;

        public WorkbenchUIController(ref PanelControllerBaseData p_baseData, LocalizedString p_costLabel,
            WorkbenchUISFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>(true);
            // The registered check reports whether this panel is active, so the input manager can
            // ask it whether UI input should be on.
            _inputSceneManager.EnableUiInput += () =>
            {
                return IsActive;
            };
            _costLabel = p_costLabel;
            _sfxCollection = p_sfxCollection;
            // The camera is captured once here, and craft sound effects are posted on its game
            // object.
            _currentCamera = Camera.main;
        }

        public override void OnStart()
        {
            base.OnStart();
            _workStationsSceneManager = SceneContainer.GetElement<IWorkStationsSceneManager>(true);
            _workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserPlayerManager>(true);
            // Both stage handlers added here are removed in OnDispose.
            _workStationUserManager.OnStageChanged += StageChangedHandler;
            _workStationUserManager.OnActionAnimationEnded += ActionAnimationEndedHandler;
            FetchElementsReferences();
            AssignRightPanelEvents();
        }

        public override void OnDispose()
        {
            base.OnDispose();
            _summaryPanelController.Dispose();
            _workStationUserManager.OnStageChanged -= StageChangedHandler;
            _workStationUserManager.OnActionAnimationEnded -= ActionAnimationEndedHandler;

            _leftPanelController.OnSetActive -= EnableCraftButtonOnLeftPanelDisabled;
            UnassignRightPanelEvents();
        }

        private void FetchElementsReferences()
        {
            IUiSceneManager uiManager = SceneContainer.GetElement<IUiSceneManager>(true);
            // The summary receives the craft button from element 4 along with the sound
            // collection.
            _summaryPanelController = new Summary(PanelReferences.PanelElements[3],
                PanelReferences.PanelElements[4].GetReference<Button>("Craft_Button"), _sfxCollection);

            // The as casts give null when a sub-panel has another type; PreDeactivationLogic
            // null-checks these controllers, while the other handlers use them directly.
            _leftPanelController = SubPanels["Left_Panel (SubPanel)"] as WorkbenchLeftUIController;
            _rightPanelController = SubPanels["Right_Panel (SubPanel)"] as WorkbenchRightUIController;
            _itemsBackground = PanelReferences.PanelElements[5].GetReference<Image>("Items_Background");
            _hudController = uiManager.GetPanel<HUDPanelController>();
            _craftLabelText = PanelReferences.PanelElements[2].GetReference<TextMeshProUGUI>("Craft");
            _progressElement = PanelReferences.PanelElements[6];
            _progressFill = PanelReferences.PanelElements[6].GetReference<Image>("Progress_Fill");
            _costText = PanelReferences.PanelElements[7].GetReference<TextMeshProUGUI>("Cost");
        }

        private void AssignRightPanelEvents()
        {
            _rightPanelController.OnCraftRequest += CraftRequestHandler;
        }

        private void UnassignRightPanelEvents()
        {
            _rightPanelController.OnCraftRequest -= CraftRequestHandler;
        }

        public override void PreActivationLogic()
        {
            base.PreActivationLogic();
            SetCursorAvailability(true);
            HideProgress();
            // The localized cost label gets a colon and a space appended each time the panel is
            // about to open.
            _costText.text = _costLabel.GetLocalizedString() + ": ";
            Debug.Log("Open: Workbench");
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();
            _hudController.ShowHidePanel(false);
            // RefreshMaterials is added on every activation and removed in DeactivationLogic, so
            // one subscription exists per open cycle.
            _summaryPanelController.OnSchemesUpdate += RefreshMaterials;
        }

        private void SubscribeInputCommands()
        {
            // These input handlers are added in Open and removed in PreDeactivationLogic, so
            // shortcuts only work while a workbench stage is open.
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
            _inputSceneManager.UiInputLayout.ProductionCraft.OnPerformed += InputCraftHandler;
        }

        public override void PreDeactivationLogic()
        {
            UnsubscribeInputCommands();
            if (_leftPanelController != null)
            {
                _leftPanelController.ListController.OnSchemeChanged -= SchemeChangedHandler;
                _leftPanelController.ListController.OnSchemeSelected -= SchemeSelectedHandler;
                _leftPanelController.ShowHidePanel(false, false);
            }

            if (_summaryPanelController != null)
            {
                // Removing the elements and then stopping the summary discards pending orders, so
                // the next opening starts with an empty list.
                _summaryPanelController.RemoveElements();
                _summaryPanelController.Stop();
            }

            if (_rightPanelController != null)
                _rightPanelController.ShowHidePanel(false, false);

            base.PreDeactivationLogic();
            SetCursorAvailability(false);
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _hudController.ShowHidePanel(true);
            _summaryPanelController.OnSchemesUpdate -= RefreshMaterials;
            // The handler is removed here as well because production may end the panel before the
            // left panel reports itself inactive.
            _leftPanelController.OnSetActive -= EnableCraftButtonOnLeftPanelDisabled;
        }

        private void UnsubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
            _inputSceneManager.UiInputLayout.ProductionCraft.OnPerformed -= InputCraftHandler;
        }

        public override void OnUpdate()
        {
            // The manager is null from Close until the next workbench stage, so no progress is
            // ticked while closed.
            if (_workbenchManager != null)
                TickProgress();
        }

        private void Open()
        {
            // The list handlers are added on every Open and removed in PreDeactivationLogic.
            _leftPanelController.ListController.OnSchemeChanged += SchemeChangedHandler;
            _leftPanelController.ListController.OnSchemeSelected += SchemeSelectedHandler;
            WorkStationItemSchemeSO[] schemes = _workbenchManager.Schemes;
            List<WorkStationItemSchemeSO> schemesUnlocked = new List<WorkStationItemSchemeSO>(schemes.Length);
            // Locked schemes are skipped. For example, 5 schemes with 2 locked leave 3 list
            // entries, with the list capacity preset to 5.
            for (int i = 0; i < schemes.Length; i++)
            {
                WorkStationItemSchemeSO scheme = schemes[i];
                if (_workStationsSceneManager.IsItemLocked(scheme.ItemScheme))
                    continue;
                schemesUnlocked.Add(scheme);
            }
            _leftPanelController.ListController.CreateElements(schemesUnlocked);
            // The summary and the requirements view read item amounts through the same manager
            // function, so their counts agree.
            _summaryPanelController.CheckAmountFunc = _workbenchManager.GetItemAmount;
            _rightPanelController.RequirementsController.CheckAmountFunc = _workbenchManager.GetItemAmount;

            // This panel and the left list are shown, while the right panel stays hidden until a
            // scheme is changed or selected.
            ShowHidePanel();
            _leftPanelController.ShowHidePanel();
            _rightPanelController.ShowHidePanel(false, false);
            _itemsBackground.transform.gameObject.SetActive(true);
            SubscribeInputCommands();
            _leftPanelController.SetupStageManager(_workbenchManager);
            _leftPanelController.ListController.SummaryPanelController = _summaryPanelController;
        }

        private void Close()
        {
            ShowHidePanel(false, false);
            // The manager leaves its process and then the interaction, and the field is cleared so
            // that OnUpdate stops ticking.
            _workbenchManager.ExitProcess();
            _workbenchManager.ExitInteraction();
            _workbenchManager = null;
        }

        private void CraftRequestHandler()
        {
            // The sound plays for both crafting and cancelling.
            _sfxCollection.CraftButtonSFX?.Post(_currentCamera.gameObject);
            // While processing, the craft action works as a cancel and only breaks the running
            // process.
            if (_isProcessing)
            {
                _workbenchManager.BreakProcess();
                return;
            }
            WorkbenchOrder[] orders = _summaryPanelController.CreateOrders();
            Dictionary<ItemSchemeSO, int> neededItems = new();
            // Materials are summed per scheme across all orders. For example, two orders each
            // needing 3 of one item give a total of 6 for it.
            foreach (WorkbenchOrder order in orders)
            {
                foreach (InspectorItem item in order.Scheme.NeededMaterials)
                {
                    if (!neededItems.ContainsKey(item.ItemReference.ItemScheme))
                        neededItems[item.ItemReference.ItemScheme] = item.ItemReference.GetAmount();
                    else
                        neededItems[item.ItemReference.ItemScheme] += item.ItemReference.GetAmount();
                }
            }

            // If any summed amount exceeds what the user's inventory holds, the request returns
            // without starting anything.
            foreach (KeyValuePair<ItemSchemeSO, int> item in neededItems)
            {
                if (_workStationUserManager.Container.GetElement<IInventoryObjectManager>(true).GetItemAmount(item.Key) < item.Value)
                    return;
            }

            // The crafted, exited and broken handlers are attached only when the transaction
            // succeeds, right after Process is called.
            if (_workbenchManager.CreateTransaction(orders))
            {
                _workbenchManager.Process();
                _workbenchManager.OnCrafted += CraftedHandler;
                _workbenchManager.OnExited += BrokenHandler;
                _workbenchManager.OnBroken += BrokenHandler;
                StartedHandler();
            }

            // With custom progress, the bar is shown and filled once at once, without waiting for
            // the next OnUpdate.
            if (_workbenchManager.HasCustomProgress)
            {
                ShowProgress();
                TickProgress();
            }
        }

        private void CraftedHandler(WorkStationItemSchemeSO p_scheme)
        {
            // Teardown happens only when the queue is empty; while items remain, the handlers stay
            // attached for the next crafted item.
            if (_workbenchManager.QueueLength <= 0)
            {
                _workbenchManager.OnCrafted -= CraftedHandler;
                _workbenchManager.OnExited -= BrokenHandler;
                _workbenchManager.OnBroken -= BrokenHandler;
                ResetAfterEndProduce();
            }
            // Materials are refreshed after every crafted item, so the right panel shows the
            // reduced inventory.
            RefreshMaterials();
        }

        /// <summary>
        /// OnExited and OnBroken both end production here, in the same way as an empty queue.
        /// </summary>
        private void BrokenHandler(IWorkStationStageManager p_stageManager)
        {
            _workbenchManager.OnCrafted -= CraftedHandler;
            _workbenchManager.OnExited -= BrokenHandler;
            _workbenchManager.OnBroken -= BrokenHandler;
            ResetAfterEndProduce();
        }

        /// <summary>
        /// Both craft labels switch to cancel, the summary starts, and the list and background are
        /// hidden. The right panel's button stays disabled until the left panel next reports itself
        /// inactive.
        /// </summary>
        private void StartedHandler()
        {
            _rightPanelController.OnStartProduce();
            _craftLabelText.text = LocalizationManager.GetLocalizedText("UI",
                    "cancel");
            _summaryPanelController.Start();
            _itemsBackground.transform.gameObject.SetActive(false);
            _leftPanelController.ShowHidePanel(false, false);
            _rightPanelController.ShowHidePanel(false, false);
            _rightPanelController.ChangeCraftButtonInteractability(false);
            _leftPanelController.OnSetActive += EnableCraftButtonOnLeftPanelDisabled;
        }

        /// <summary>
        /// This is a one-shot handler: the first inactive notification re-enables the craft button
        /// and unsubscribes it.
        /// </summary>
        private void EnableCraftButtonOnLeftPanelDisabled(bool p_isActive)
        {
            if (!p_isActive)
            {
                _rightPanelController.ChangeCraftButtonInteractability(true);
                _leftPanelController.OnSetActive -= EnableCraftButtonOnLeftPanelDisabled;
            }
        }

        private void SchemeChangedHandler(WorkbenchUIScheme p_itemScheme,
            Dictionary<string, int> p_alreadyReservedMaterials)
        {
            // The right panel is only shown if it is hidden, so repeated scheme changes just
            // replace its data.
            if (!_rightPanelController.IsActive)
                _rightPanelController.ShowHidePanel(true, 0, false);
            _rightPanelController.ChangeData(p_itemScheme.Scheme, p_alreadyReservedMaterials);
        }

        private void SchemeSelectedHandler(WorkbenchUIScheme p_itemScheme)
        {
            if (!_rightPanelController.IsActive)
                _rightPanelController.ShowHidePanel(true, 0, false);
            // Selecting a scheme adds an order entry to the summary, while changing the scheme
            // only updates the right panel.
            _summaryPanelController.CreateElement(p_itemScheme.Scheme);
        }

        private void RefreshMaterials()
        {
            // This runs only while the requirements view has a scheme, and it passes the summary's
            // reserved materials so the counts exclude queued orders.
            if (_rightPanelController.RequirementsController.CurrentScheme != null)
                _rightPanelController.ChangeData(_rightPanelController.RequirementsController.CurrentScheme,
                    _summaryPanelController.GetReservedMaterials());
        }

        private void StageChangedHandler(IWorkStationStageManager p_lastStage)
        {
            // Stages other than a workbench are ignored and leave the current manager untouched.
            if (_workStationUserManager.Stage is not WorkbenchStageManager workbenchManager)
                return;
            _workbenchManager = workbenchManager;
            _workbenchManager.OnStarted += StageStartedHandler;
            Open();
        }

        /// <summary>
        /// This one-shot handler unsubscribes itself the first time it runs and returns false.
        /// </summary>
        private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
        {
            _workbenchManager.OnStarted -= StageStartedHandler;
            return false;
        }

        /// <summary>
        /// This is shared by an emptied queue, a broken or exited process, and the end of an action
        /// animation. It restores the browsing layout and clears the summary.
        /// </summary>
        private void ResetAfterEndProduce()
        {
            _craftLabelText.text = LocalizationManager.GetLocalizedText("UI",
                "craft");
            _rightPanelController.OnEndProduce();
            _leftPanelController.ShowHidePanel();
            _rightPanelController.ShowHidePanel(false, false);
            _itemsBackground.transform.gameObject.SetActive(true);
            _summaryPanelController.RemoveElements();
            _summaryPanelController.Stop();
            HideProgress();
            _leftPanelController.OnSetActive -= EnableCraftButtonOnLeftPanelDisabled;
        }

        private void ActionAnimationEndedHandler()
        {
            ResetAfterEndProduce();
        }

        private void InputEscapeHandler()
        {
            Close();
        }

        private void InputCraftHandler()
        {
            CraftRequestHandler();
        }

        private void TickProgress()
        {
            // The fill is the remaining share of production. For example, progress 0.25 gives fill
            // 0.75, so the bar empties as crafting advances, and only while the bar is visible.
            if (_workbenchManager.IsProcessing && _progressElement.Transform.gameObject.activeSelf)
                _progressFill.fillAmount = 1 - _workbenchManager.ProductionProgress;
        }

        private void ShowProgress()
        {
            _progressElement.Transform.gameObject.SetActive(true);
        }

        private void HideProgress()
        {
            _progressElement.Transform.gameObject.SetActive(false);
        }
    }
}
