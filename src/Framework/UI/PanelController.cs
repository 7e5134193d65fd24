using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>What a panel controller is built from: the scene, its view and the panel it is a sub-panel of.</summary>
    public struct PanelControllerBaseData
    {
        public ISceneContainer SceneContainer;
        public PanelReferences PanelReferences;
        public PanelController ParentPanel;
    }

    /// <summary>The asset that creates the controller of a panel.</summary>
    public abstract class PanelControllerSchemeSO : ScriptableObject
    {
        public abstract PanelController CreatePanelController(ref PanelControllerBaseData p_baseData);
    }

    /// <summary>
    /// The logic of one panel. It is shown and hidden through ShowHidePanel, which runs the
    /// Pre/Activation and Pre/Deactivation hooks; the UiSceneManager calls OnStart, OnUpdate and OnDispose.
    /// </summary>
    public abstract class PanelController
    {
        private readonly Dictionary<string, PanelController> _subPanels = new Dictionary<string, PanelController>();
        private readonly Dictionary<string, TooltipController> _tooltips = new Dictionary<string, TooltipController>();

        public ISceneContainer SceneContainer { get; }
        public PanelReferences PanelReferences { get; }
        public PanelController ParentPanel { get; }
        public IReadOnlyDictionary<string, PanelController> SubPanels => _subPanels;
        public IReadOnlyDictionary<string, TooltipController> Tooltips => _tooltips;
        public bool IsActive { get; private set; }

        public event Action<bool> OnSetActive;

        protected PanelController(ref PanelControllerBaseData p_baseData)
        {
            SceneContainer = p_baseData.SceneContainer;
            PanelReferences = p_baseData.PanelReferences;
            ParentPanel = p_baseData.ParentPanel;
            CanvasGroup canvasGroup = PanelReferences.CanvasGroup;
            IsActive = canvasGroup != null ? canvasGroup.alpha > 0f : PanelReferences.gameObject.activeSelf;

            foreach (var tooltip in PanelReferences.Tooltips)
            {
                _tooltips[tooltip.name] = new TooltipController(tooltip);
            }
        }

        internal void AddSubPanel(string p_name, PanelController p_panel)
        {
            _subPanels[p_name] = p_panel;
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnDispose()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void PreActivationLogic()
        {
        }

        public virtual void ActivationLogic()
        {
        }

        public virtual void PreDeactivationLogic()
        {
        }

        public virtual void DeactivationLogic()
        {
        }

        public void ShowHidePanel()
        {
            ShowHidePanel(!IsActive);
        }

        public void ShowHidePanel(bool p_isActive, bool p_isAnimated = true)
        {
            ShowHidePanel(p_isActive, 0f, p_isAnimated);
        }

        // The fade is not played: the panel and its canvas group switch at once.
        public void ShowHidePanel(bool p_isActive, float p_fadeDuration, bool p_isAnimated)
        {
            if (IsActive == p_isActive)
            {
                return;
            }

            if (p_isActive)
            {
                PreActivationLogic();
                SetViewVisible(true);
                IsActive = true;
                ActivationLogic();
            }
            else
            {
                PreDeactivationLogic();
                IsActive = false;
                SetViewVisible(false);
                DeactivationLogic();
            }

            OnSetActive?.Invoke(p_isActive);
        }

        protected void SetCursorAvailability(bool p_isAvailable)
        {
            Cursor.visible = p_isAvailable;
            Cursor.lockState = p_isAvailable ? CursorLockMode.None : CursorLockMode.Locked;
        }

        // A panel with a canvas group stays active and is hidden by the group (as in Unity, so that its
        // children are still found by GetComponentsInChildren); one without is switched on and off.
        private void SetViewVisible(bool p_isVisible)
        {
            CanvasGroup canvasGroup = PanelReferences.CanvasGroup;
            if (canvasGroup == null)
            {
                PanelReferences.gameObject.SetActive(p_isVisible);
                return;
            }

            canvasGroup.alpha = p_isVisible ? 1f : 0f;
            canvasGroup.interactable = p_isVisible;
            canvasGroup.blocksRaycasts = p_isVisible;
        }
    }
}
