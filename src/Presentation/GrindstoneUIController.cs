/*
 * Runs the grindstone upgrade panel. The constructor fetches the input and work-station scene
 * managers, and OnStart binds the scheme list, render and summary views and listens for stage
 * changes. When the player's stage becomes a GrindstoneStageManager and it starts, the panel is
 * shown. Activation fills the list from the manager's allowed items, and choosing a scheme
 * refreshes the summary and render. Upgrading or Escape goes through the manager, and deactivation
 * unhooks everything and drops the manager reference.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class GrindstoneUIController : PanelController
    {
        public GrindstoneUIController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>(true);
            _workStationsSceneManager = SceneContainer.GetElement<IWorkStationsSceneManager>(true);
            // Adds a callback that answers with this panel's IsActive flag, so whoever reads
            // EnableUiInput sees whether this panel is open.
            _inputSceneManager.EnableUiInput += () => IsActive;
        }

        #region PanelController implementation
        public override void OnStart()
        {
            _schemes = new GrindstonePresentation.Schemes(PanelReferences.PanelElements[1]);
            _render = new GrindstonePresentation.Render(PanelReferences.PanelElements[2]);
            _summary = new GrindstonePresentation.Summary(PanelReferences.PanelElements[3]);
            // The upgrade button sits in the same element as the summary.
            _upgradeButton = PanelReferences.PanelElements[3].GetReference<Button>("Btn_Upgrade");

            _workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>(true);
            // Subscribed once here and removed only in OnDispose. Each stage change may pick up a
            // new grindstone manager.
            _workStationUserManager.OnStageChanged += StageChangedHandler;
        }

        public override void OnDispose()
        {
            _workStationUserManager.OnStageChanged -= StageChangedHandler;
        }

        public override void PreActivationLogic()
        {
            base.PreActivationLogic();

            SetCursorAvailability(true);
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();

            SubscribeInputCommands();

            _schemes.OnSchemeChanged += SchemeChangedHandler;

            var items = _grindstoneManager.GetAllowedItems();
            // The list is rebuilt on every activation from the current manager's allowed items and
            // data. This depends on StageChangedHandler having set _grindstoneManager since the
            // last deactivation.
            _schemes.Update(items, _grindstoneManager.Data, _workStationsSceneManager);

            _upgradeButton.onClick.AddListener(UpgradeClickedHandler);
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

            UnsubscribeInputCommands();

            _upgradeButton.onClick.RemoveListener(UpgradeClickedHandler);
            _schemes.OnSchemeChanged -= SchemeChangedHandler;
            
            // Dropping the reference means the panel can only be reopened after a new grindstone
            // stage is assigned.
            _grindstoneManager = null;
        }
        private void UnsubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
        }

        private void InputEscapeHandler()
        {
            // Escape leaves the interaction and breaks the process before hiding the panel.
            _grindstoneManager.ExitInteraction();
            _grindstoneManager.BreakProcess();
            ShowHidePanel(false, false);
        }
        
        private void UpgradeClickedHandler()
        {
            // The panel closes only when the transaction for the current scheme's tool succeeds.
            // On failure it stays open so another choice can be made.
            if(_grindstoneManager.CreateTransaction(_schemes.CurrentScheme.ToolItem))
            {
                _grindstoneManager.Process();
                ShowHidePanel(false, false);
            }
        }
        private void SchemeChangedHandler(GrindstoneUiScheme p_schemeUi)
        {
            _summary.Update(p_schemeUi.ToolItem, _grindstoneManager.Data);
            _render.Update(p_schemeUi.ToolItem);
        }

        private void StageChangedHandler(IWorkStationStageManager p_lastStage)
        {
            // Stages of other types are ignored, so the previous manager reference, possibly null,
            // is kept.
            if(_workStationUserManager.Stage is GrindstoneStageManager grindstoneManager)
            {
                _grindstoneManager = grindstoneManager;
                _grindstoneManager.OnStarted += StageStartedHandler;
            }
        }
        private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
        {
            // The handler unsubscribes itself, so each assigned grindstone stage shows the panel
            // once.
            _grindstoneManager.OnStarted -= StageStartedHandler;

            ShowHidePanel(true, false);

            return false;
        }
        #endregion
    }
}
