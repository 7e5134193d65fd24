/*
 * Drives the tool assembly workstation panel. The ToolAssemblyPresentation helpers (Schemes,
 * Render, Summary, Categories) each own a panel element, and this controller wires their events
 * together. A category choice refreshes the scheme list; a scheme choice updates the summary and
 * render and enables Craft only when resources suffice. A stage change to a
 * ToolAssemblyStageManager hooks OnStarted, which opens the panel. Craft creates a transaction,
 * starts processing, hides the menu, and may show a progress bar polled in OnUpdate. OnCrafted or
 * escape closes the panel.
 */
#region

using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;

using ElleLia.VF.Production.Data;
using UnityEngine;
using UnityEngine.UI;
using Unity.Mathematics;

#endregion

namespace ElleLia.VF.Production.Presentation
{
    public partial class ToolAssemblyUIController : PanelController
    {
        public ToolAssemblyUIController(ref PanelControllerBaseData p_baseData, float p_scrollSensitivity) :
            base(ref p_baseData)
        {
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
            _audioManager = SceneContainer.GetElement<ISceneAudioManager>();
            _workStationsSceneManager = SceneContainer.GetElement<IWorkStationsSceneManager>();
            // UI input is reported as enabled only while this panel is active.
            _inputSceneManager.EnableUiInput += () => IsActive;

            // Kept until OnStart, where it is handed to the Schemes helper.
            _scrollSensitivity = p_scrollSensitivity;
        }

        public override void OnStart()
        {
            var database = SceneContainer.Project.Databases.GetElement<ItemsDatabaseSO>();

            // Element indices map to regions: 1 and 6 scheme list, 2 render, 3 summary, 4 craft
            // button, 5 categories, 7 progress, 8 hideable groups.
            _schemes = new ToolAssemblyPresentation.Schemes(PanelReferences.PanelElements[1],
                PanelReferences.PanelElements[6], _scrollSensitivity, SceneContainer, _audioManager);
            
            _render = new ToolAssemblyPresentation.Render(PanelReferences.PanelElements[2],
                database);
            
            _summary = new ToolAssemblyPresentation.Summary(PanelReferences.PanelElements[3]);
            _craftButton = PanelReferences.PanelElements[4].GetReference<Button>("Btn_Craft");
            _categories = new ToolAssemblyPresentation.Categories(PanelReferences.PanelElements[5], _audioManager);
            _progressElement = PanelReferences.PanelElements[7];
            _progressFill =
                PanelReferences.PanelElements[7].GetReference<Image>("Progress_Fill");
            _hideableGroup = PanelReferences.PanelElements[8].GetReference<CanvasGroup>("Hideable");
            _leftPanelBackground = PanelReferences.PanelElements[8].GetReference<CanvasGroup>("Background");
            
            _craftButton.onClick.AddListener(CraftClickedHandler);

            _workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>();

            _workStationUserManager.OnStageChanged += StageChangedHandler;

            var containerManager = SceneContainer.GetElement<IUiSceneManager>();
            _hudController = containerManager.GetPanel<HUDPanelController>();
        }

        public override void OnDispose()
        {
            _workStationUserManager.OnStageChanged -= StageChangedHandler;
            _schemes.OnDispose();
            _craftButton.onClick.RemoveListener(CraftClickedHandler);
        }

        /// <summary>
        /// Crafting fades the hideable groups to 0, so each opening restores them and hides a
        /// progress bar left from a previous craft.
        /// </summary>
        public override void PreActivationLogic()
        {
            base.PreActivationLogic();
            _hideableGroup.alpha = 1;
            _leftPanelBackground.alpha = 1;
            HideProgress();
            SetCursorAvailability(true);
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();

            _categories.OnCategoryChanged += CategoryChangedHandler;
            _schemes.OnSchemeChanged += SchemeChangedHandler;
            _render.OnGetItemAmount += GetItemAmount;
            // Summary, render and craft button stay hidden until SchemeChangedHandler reports a
            // chosen scheme.
            _summary.ToggleActivity(false);
            _render.ToggleActivity(false);
            _craftButton.transform.gameObject.SetActive(false);

            // Requires _stageManager already set by StageChangedHandler; the as cast yields null
            // if the config is another type.
            _config = _stageManager.Config as ToolAssemblyStageConfigSO;
            _hudController.ShowHidePanel(false);

            // Sorting is set before the list is initialized from the config.
            _schemes.SetInitialSorting();
            _schemes.Initialize(_config);
            _categories.Update(_config);
            
            _currentCamera = Camera.main;
            SubscribeInputCommands();
        }

        private void SubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
        }

        public override void PreDeactivationLogic()
        {
            base.PreDeactivationLogic();
            SetCursorAvailability(false);
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _categories.OnCategoryChanged -= CategoryChangedHandler;
            _schemes.OnSchemeChanged -= SchemeChangedHandler;
            _render.OnGetItemAmount -= GetItemAmount;
            _hudController.ShowHidePanel();
            UnsubscribeInputCommands();
        }

        private void UnsubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
        }

        private void Open()
        {
            ShowHidePanel();
            HideProgress();
        }

        private void Close()
        {
            // Dropping the stage manager also stops OnUpdate from polling progress.
            _stageManager.OnCrafted -= CraftedHandler;
            _stageManager = null;
            ShowHidePanel(false);
        }

        private void CraftClickedHandler()
        {
            // If no transaction can be created, nothing happens. OnCrafted is hooked per
            // successful craft and unhooked in Close.
            if (_stageManager.CreateTransaction(_schemes.CurrentScheme.Scheme))
            {
                _stageManager.Process();
                _stageManager.OnCrafted += CraftedHandler;

                _hideableGroup.alpha = 0;
                _leftPanelBackground.alpha = 0;
                
                _audioManager.Post(_config.CraftButtonSFX, _currentCamera.gameObject);
                if (_stageManager.HasCustomProgress)
                {
                    ShowProgress();
                    TickProgress();
                }
            }
        }

        private void CraftedHandler(ToolAssemblySchemeSO p_scheme)
        {
            Close();
        }

        private void CategoryChangedHandler(ToolAssemblyUiCategory p_uiCategory)
        {
            _schemes.Update(p_uiCategory.Category, _workStationsSceneManager);
        }

        private void SchemeChangedHandler(ToolAssemblyUiScheme p_uiScheme)
        {
            _summary.Update(p_uiScheme);
            _render.Update(p_uiScheme);
            // The button is shown but left non-interactable when resources for the current scheme
            // are missing.
            _craftButton.interactable = _stageManager.CheckResourcesAvailability(_schemes.CurrentScheme.Scheme);
            _craftButton.transform.gameObject.SetActive(true);
        }

        private void StageChangedHandler(IWorkStationStageManager p_lastStage)
        {
            // Checks the user manager's current Stage, not the passed previous stage.
            if (_workStationUserManager.Stage is not ToolAssemblyStageManager toolAssemblyStageManager)
            {
                return;
            }

            _stageManager = toolAssemblyStageManager;

            _stageManager.OnStarted += StageStartedHandler;
        }

        private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
        {
            _stageManager.OnStarted -= StageStartedHandler;
            Open();

            return false;
        }

        private void InputEscapeHandler()
        {
            // Escape always breaks the process and closes, whether or not anything is being
            // crafted.
            _stageManager.BreakProcess();
            HideProgress();
            Close();
        }

        /// <summary>
        /// Sums every stack of the item, for example stacks of 20 and 5 give 25. Returns 0 when the
        /// player has no inventory manager or GetStacks returns null.
        /// </summary>
        private int GetItemAmount(UlongID p_itemId)
        {
            if (SceneContainer.Project.Player.GetElement<IInventoryObjectManager>(false) is not { } inventoryManager)
            {
                return 0;
            }

            int amount = 0;
            ItemStack[] stacks = inventoryManager.GetStacks(p_itemId);

            if (stacks != null)
            {
                foreach (ItemStack stack in stacks)
                {
                    amount += stack.Amount;
                }
            }

            return amount;
        }

        private void TickProgress()
        {
            // Skips when idle or when the bar is hidden, so without HasCustomProgress the fill is
            // never touched.
            if (!_stageManager.IsProcessing || !_progressElement.Transform.gameObject.activeSelf)
            {
                return;
            }

            // The fill drains as production advances: a ProductionProgress of 0.25 gives a fill of
            // 0.75.
            _progressFill.fillAmount = 1 - _stageManager.ProductionProgress;
        }

        private void ShowProgress()
        {
            _progressElement.Transform.gameObject.SetActive(true);
        }

        private void HideProgress()
        {
            _progressElement.Transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Polls progress every frame, but only while a stage manager is held.
        /// </summary>
        public override void OnUpdate()
        {
            if (_stageManager != null)
            {
                TickProgress();
            }
        }
    }
}
