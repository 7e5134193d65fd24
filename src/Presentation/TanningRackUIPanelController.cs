/*
 * Runs the tanning rack workstation panel. When the player's workstation user switches to a
 * TanningRackStageManager, the panel hooks that stage's OnStarted. On start it hides the HUD,
 * shows the cursor, and builds two lists: queued schemes and schemes available to queue. Then it
 * shows the menu groups. Clicking an available entry enqueues it and clicking a queued entry
 * dequeues it; enqueue and dequeue events rebuild the available list. Craft starts processing,
 * which swaps the menu for a tweened progress bar. Break, exit and escape all end in
 * ExitProductionStation, which unhooks the stage events and clears the manager reference, so the
 * next stage change must supply it again.
 */
#region

using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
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

#endregion

namespace ElleLia.VF.Production.Presentation
{
    public sealed partial class TanningRackUIPanelController : PanelController
    {
        public TanningRackUIPanelController(ref PanelControllerBaseData p_baseData,
            TanningRackUIPanelSFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            // The UI input callback reports this panel's IsActive, tying UI input to whether the
            // panel is shown.
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();

            _inputSceneManager.EnableUiInput += () => IsActive;

            _queuedTasks = new List<TanningQueueButton>();
            _audioManager = SceneContainer.GetElement<ISceneAudioManager>();

            _sfxCollection = p_sfxCollection;

            // The camera is captured once here, and every sound effect below is posted on its
            // GameObject.
            _currentCamera = Camera.main;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Player-side managers and widgets are resolved by element index and reference name: 1
            // holds the queue and craft button, 2 the progress image, 3 the available list, and 5
            // the canvas groups. These indices must match the PanelElements layout.
            _workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>();

            _workStationUserManager.OnStageChanged += StageChangedHandler;
            _playerMovementManager = SceneContainer.Project.Player.GetElement<IMovementPlayerManager>();

            _craftButton = PanelReferences.PanelElements[1].GetReference<Button>("Craft_Button");
            _craftButton.onClick.AddListener(CraftHandler);

            _progressImage = PanelReferences.PanelElements[2].GetReference<Image>("Progress");
            _backgroundElement = PanelReferences.PanelElements[5].GetReference<CanvasGroup>("Background");
            _leftPanelElement = PanelReferences.PanelElements[5].GetReference<CanvasGroup>("Left_Panel");
            _summaryElement = PanelReferences.PanelElements[5].GetReference<CanvasGroup>("Summary");
            _progressElement = PanelReferences.PanelElements[5].GetReference<CanvasGroup>("Progress");

            FetchElementsReferences();
        }

        public override void OnDispose()
        {
            base.OnDispose();
            
            _workStationUserManager.OnStageChanged -= StageChangedHandler;
            _craftButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Clears both runtime lists, kills a running progress tween, and drops the queue
        /// subscriptions. UnassignEvents and the guard below both tolerate a null manager.
        /// </summary>
        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            UnassignEvents();

            DestroyAllTasks();

            if (_progressTween != null && _progressTween.IsPlaying())
            {
                _progressTween.Kill();
            }

            _progressTween = null;
            PanelReferences.PanelElements[3].DestroyAllRuntimeElements();

            if (_tanningRackManager != null)
            {
                _tanningRackManager.OnEnqueued -= QueueChangedHandler;
                _tanningRackManager.OnDequeued -= QueueChangedHandler;
            }

            _tanningRackManager = null;
        }

        private void FetchElementsReferences()
        {
            var uiSceneManager = SceneContainer.GetElement<IUiSceneManager>();
            _hudController = uiSceneManager.GetPanel<HUDPanelController>();
        }

        public void SetupProgress()
        {
            // Fills the image linearly from 0 to 1, using the manager's Timer as the tween
            // duration in seconds. For example, with Timer 4 the fill is 0.5 after 2 seconds.
            _progressTween = DOTween.To(value => _progressImage.fillAmount = value, 0, 1, _tanningRackManager.Timer)
                .SetEase(Ease.Linear).Play();
        }

        public void SetupList()
        {
            // Removing before adding is a no-op on first use, and on repeat calls it prevents
            // QueueChangedHandler from being subscribed twice.
            _tanningRackManager.OnEnqueued -= QueueChangedHandler;
            _tanningRackManager.OnEnqueued += QueueChangedHandler;

            _tanningRackManager.OnDequeued -= QueueChangedHandler;
            _tanningRackManager.OnDequeued += QueueChangedHandler;

            SpawnButtons();
        }

        private void SetupSummary()
        {
            // If a manager is already set, its previous enqueue subscription and queue buttons are
            // cleared first, so repeated starts do not duplicate either.
            if (_tanningRackManager != null)
            {
                UnassignEvents();
                DestroyAllTasks();
            }

            AssignEvents();

            // Mirrors items already in the production queue as queue buttons, since OnEnqueued
            // only reports later additions.
            foreach (TanningRackWorkstationItemSchemeSO scheme in _tanningRackManager.ProductionQueue)
            {
                EnqueuedTaskHandler(scheme);
            }
        }

        /// <summary>
        /// The scheme argument is ignored; the whole list is rebuilt so each entry's availability
        /// comes fresh from GetAvailableToProcess.
        /// </summary>
        private void QueueChangedHandler(TanningRackWorkstationItemSchemeSO p_scheme)
        {
            SpawnButtons();
        }

        private void SpawnButtons()
        {
            PanelReferences.PanelElements[3].DestroyAllRuntimeElements();

            var availables = _tanningRackManager.GetAvailableToProcess();
            foreach (var available in availables)
            {
                // Entries missing a scheme or pelt scheme are logged and skipped, because
                // UpdateValues and the queue button need them.
                if (available.Scheme == null || available.Scheme.PeltScheme == null)
                {
                    Debug.LogError("Scheme is null");
                    continue;
                }

                var newButton = PanelReferences
                    .PanelElements[3]
                    .AddRuntimeElement()
                    .GetComponent<TanningListButton>();
                
                // Each foreach iteration has its own variable, so every button enqueues its own
                // scheme.
                newButton.SchemeButton.onClick.AddListener(() => OnButtonClicked(available.Scheme));
                newButton.ToggleAvailability(available.Availability);
                newButton.UpdateValues(available.Scheme);

                foreach (var reference in available.Scheme.ProducedItems)
                {
                    newButton.ShowProduct(reference);
                }
            }
        }

        private void OnButtonClicked(TanningRackWorkstationItemSchemeSO p_scheme)
        {
            if (_tanningRackManager == null)
            {
                Debug.LogError("Tanning Rack Manager is null");
                return;
            }

            // When the queue cannot take more, the click is ignored silently, with no sound.
            if (_tanningRackManager.CanAddToQueue)
            {
                _audioManager.Post(_sfxCollection.SelectButtonSFX, _currentCamera.gameObject);
                _tanningRackManager.EnqueueScheme(p_scheme);
            }
        }

        private void StageChangedHandler(IWorkStationStageManager p_stageManager)
        {
            // Other stage types are ignored; the rack is only adopted once the stage is a tanning
            // rack.
            if (p_stageManager is not TanningRackStageManager tanningRackStageManager)
            {
                return;
            }

            _tanningRackManager = tanningRackStageManager;
            _tanningRackManager.OnStarted += StageStartedHandler;
        }

        /// <summary>
        /// Runs once per adoption, since it unsubscribes itself first. SetupSummary hooks
        /// OnEnqueued to add queue buttons, and SetupList hooks it again to rebuild the available
        /// list.
        /// </summary>
        private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
        {
            _tanningRackManager.OnStarted -= StageStartedHandler;

            _hudController.ShowHidePanel(false);

            SetCursorAvailability(true);

            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
            SetupSummary();
            SetupList();

            ShowHidePanel();
            // Menu groups are shown and the progress group is hidden until ProcessingHandler swaps
            // them.
            _summaryElement.alpha = 1;
            _leftPanelElement.alpha = 1;
            _backgroundElement.alpha = 1;
            _progressElement.alpha = 0;

            _tanningRackManager.OnProcessing += ProcessingHandler;
            _tanningRackManager.OnCrafted += CraftedHandler;

            _tanningRackManager.OnExited += BrokenHandler;
            _tanningRackManager.OnBroken += BrokenHandler;

            return false;
        }

        private void CraftedHandler(WorkStationItemSchemeSO p_scheme)
        {
            // Once the last queued item is crafted the process is broken. This handler stays
            // subscribed until ExitProductionStation removes it.
            if (_tanningRackManager.QueueLength == 0)
            {
                _tanningRackManager.BreakProcess();
            }
        }

        private void CraftHandler()
        {
            _audioManager.Post(_sfxCollection.CraftButtonSFX, _currentCamera.gameObject);
            _tanningRackManager.Process();
        }

        private void UnassignEvents()
        {
            if (_tanningRackManager == null)
            {
                return;
            }

            // Only the queue-button handler is managed here; QueueChangedHandler is handled by
            // SetupList and DeactivationLogic.
            _tanningRackManager.OnEnqueued -= EnqueuedTaskHandler;
        }

        private void AssignEvents()
        {
            if (_tanningRackManager == null)
            {
                return;
            }

            _tanningRackManager.OnEnqueued += EnqueuedTaskHandler;
        }

        private void EnqueuedTaskHandler(TanningRackWorkstationItemSchemeSO p_scheme)
        {
            // Each enqueued scheme gets a button under element 1, and clicking it dequeues that
            // scheme.
            TanningQueueButton button = PanelReferences
                .PanelElements[1]
                .AddRuntimeElement()
                .GetComponent<TanningQueueButton>();

            button.Scheme = p_scheme;

            button.Name.text = p_scheme.PeltScheme.Data.LocalizedName.GetLocalizedString();
            button.Icon.sprite = p_scheme.PeltScheme.Data.Icon;

            button.Button.onClick.AddListener(() => DequeuedTaskHandler(button));

            button.UpdateProducts(p_scheme.ProducedItems);

            _queuedTasks.Add(button);
        }

        private void DequeuedTaskHandler(TanningQueueButton p_button)
        {
            _audioManager.Post(_sfxCollection.SlotButtonSFX, _currentCamera.gameObject);
            // The button is destroyed and removed from _queuedTasks before the scheme is dequeued
            // on the manager.
            DestroyTask(p_button);
            _tanningRackManager.DequeueScheme(p_button.Scheme);
        }

        private void DestroyAllTasks()
        {
            // Iterates backwards because DestroyTask removes from _queuedTasks; a forward loop
            // would skip every other button.
            for (int i = _queuedTasks.Count - 1; i >= 0; i--)
            {
                DestroyTask(_queuedTasks[i]);
            }

            PanelReferences.PanelElements[1].DestroyAllRuntimeElements();

            _queuedTasks.Clear();
        }

        private void DestroyTask(TanningQueueButton p_element)
        {
            p_element.Button.onClick.RemoveAllListeners();

            PanelReferences.PanelElements[1].DestroyRuntimeElement((RectTransform)p_element.transform);
            _queuedTasks.Remove(p_element);
        }

        private void ProcessingHandler(IWorkStationStageManager p_stageManager)
        {
            // One-shot: the cursor is hidden, the menu faded out, the progress group shown, and
            // the fill tween started.
            _tanningRackManager.OnProcessing -= ProcessingHandler;

            SetCursorAvailability(false);

            _summaryElement.alpha = 0;
            _leftPanelElement.alpha = 0;
            _backgroundElement.alpha = 0;

            _progressElement.alpha = 1;
            SetupProgress();
        }

        private void BrokenHandler(IWorkStationStageManager p_stageManager)
        {
            ExitProductionStation();
        }

        /// <summary>
        /// Hides all groups and restores movement, HUD and cursor. Stage events are unhooked before
        /// ExitInteraction, and the manager reference is nulled last.
        /// </summary>
        private void ExitProductionStation()
        {
            _summaryElement.alpha = 0;
            _leftPanelElement.alpha = 0;
            _backgroundElement.alpha = 0;
            _progressElement.alpha = 0;

            _playerMovementManager.ToggleFreeze(false);
            _hudController.ShowHidePanel();

            SetCursorAvailability(false);

            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
            _tanningRackManager.OnProcessing -= ProcessingHandler;
            _tanningRackManager.OnCrafted -= CraftedHandler;
            _tanningRackManager.OnExited -= BrokenHandler;
            _tanningRackManager.OnBroken -= BrokenHandler;
            _tanningRackManager.ExitInteraction();
            ShowHidePanel(false);
            _tanningRackManager = null;
        }

        private void InputEscapeHandler()
        {
            // While processing, escape only breaks the process; otherwise it exits the process and
            // leaves the station immediately.
            if (_tanningRackManager.IsProcessing)
            {
                _tanningRackManager.BreakProcess();
            }
            else
            {
                _tanningRackManager.ExitProcess();
                ExitProductionStation();
            }
        }
    }
}
