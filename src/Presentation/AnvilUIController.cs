/*
 * Runs the anvil crafting panel. OnStart binds the sub-views to fixed panel element indices and
 * waits for the player's work-station stage to become an AnvilStageManager. When that stage
 * starts, the panel is shown. Activation fills four scheme lists and four category views from the
 * manager's categories by index, hooks Escape and the craft button, and fills the bar header from
 * the first non-empty list. Picking a scheme fills the right column, crafting or Escape ends the
 * interaction through the manager and hides the panel, and deactivation undoes every hook and
 * clears the selection.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.SceneFlow.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class AnvilUIController : PanelController
    {
        #region PanelController implementation
        public override void OnStart()
        {
            SceneContainer.Project.Databases.GetElement<Items.Data.ItemsDatabaseSO>(true);

            _hudController = SceneContainer.GetElement<IUiSceneManager>(true).GetPanel<HUDPanelController>("");

            // Element 1 is the bar header whose icon, name and description show the bar scheme of
            // the first listed scheme.
            _barIcon = PanelReferences.PanelElements[1].GetReference<Image>("Icon");
            _barName = PanelReferences.PanelElements[1].GetReference<TextMeshProUGUI>("Name");
            _barText = PanelReferences.PanelElements[1].GetReference<TextMeshProUGUI>("Description");

            _information = new AnvilPresentation.Information(PanelReferences.PanelElements[2]);
            _requirements = new AnvilPresentation.Requirements(PanelReferences.PanelElements[2]);
            _craftButton = PanelReferences.PanelElements[2].GetReference<Button>("Btn_Craft");

            _renderModel = new AnvilPresentation.RenderModel(PanelReferences.PanelElements[3]);

            _rightColumn = PanelReferences.PanelElements[4];

            var workStationsSceneManager = SceneContainer.GetElement<IWorkStationsSceneManager>(true);
            // Elements 5 to 8 each hold one scheme list; list i is later paired with the manager's
            // category i, so the manager needs at least four categories.
            _schemes.Add(new AnvilPresentation.Schemes(PanelReferences.PanelElements[5], workStationsSceneManager, _sfxCollection));
            _schemes.Add(new AnvilPresentation.Schemes(PanelReferences.PanelElements[6], workStationsSceneManager, _sfxCollection));
            _schemes.Add(new AnvilPresentation.Schemes(PanelReferences.PanelElements[7], workStationsSceneManager, _sfxCollection));
            _schemes.Add(new AnvilPresentation.Schemes(PanelReferences.PanelElements[8], workStationsSceneManager, _sfxCollection));

            // The same four elements also host the category views, so a scheme list and its
            // category view share one element.
            _categories.Add(new AnvilPresentation.Categories(PanelReferences.PanelElements[5], _sfxCollection));
            _categories.Add(new AnvilPresentation.Categories(PanelReferences.PanelElements[6], _sfxCollection));
            _categories.Add(new AnvilPresentation.Categories(PanelReferences.PanelElements[7], _sfxCollection));
            _categories.Add(new AnvilPresentation.Categories(PanelReferences.PanelElements[8], _sfxCollection));

            _workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>(true);
            // This subscription is the entry point: the panel is shown only after a stage change
            // delivers an anvil stage and that stage starts. It lives until OnDispose.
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

            _hudController?.ShowHidePanel(false, 0.25f, false);

            SubscribeInputCommands();

            for (int i = 0; i < _schemes.Count; i++)
            {
                _schemes[i].OnSchemeChange += SchemeChangeHandler;
                // Every scheme list gets the same cached ingot item but its own category, matched
                // by index i.
                _schemes[i].Update(_anvilManager.CacheIngotItem, _anvilManager.Categories[i]);
            }

            for (int i = 0; i < _categories.Count; i++)
            {
                _categories[i].Update(_anvilManager.Categories[i]);
            }

            _craftButton.onClick.AddListener(CraftButtonClickedHandler);

            // Only the first list that has an element sets the header; break stops later lists
            // from overwriting it. If all lists are empty, the header keeps its previous contents.
            foreach (var schemeUi in _schemes)
            {
                if (schemeUi.GetFirstElement() != null)
                {
                    _barIcon.sprite = schemeUi.GetFirstElement().BarScheme.Data.Icon;
                    _barName.text = schemeUi.GetFirstElement().BarScheme.Data.Name;
                    _barText.text = schemeUi.GetFirstElement().BarScheme.Data.Description;

                    break;
                }
            }
        }
        private void SubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
        }

        public override void PreDeactivationLogic()
        {
            base.PreDeactivationLogic();

            _hudController?.ShowHidePanel(true, 0.25f, false);

            SetCursorAvailability(false);
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();

            UnsubscribeInputCommands();

            // The right column stays hidden until a scheme is picked, because SchemeChangeHandler
            // turns it back on.
            _rightColumn.Transform.gameObject.SetActive(false);
            for (int i = 0; i < _schemes.Count; i++)
            {
                _schemes[i].OnSchemeChange -= SchemeChangeHandler;
                _schemes[i].Dispose();
            }
            // Clearing the selection lets the first pick after the next activation pass the
            // equality check in SchemeChangeHandler. It also keeps that pick from deselecting a
            // scheme from an earlier session.
            _selectedSchemeUI = null;
            _craftButton.onClick.RemoveListener(CraftButtonClickedHandler);
        }
        private void UnsubscribeInputCommands()
        {
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
        }

        private void InputEscapeHandler()
        {
            // Escape leaves the interaction and breaks the process before hiding the panel, so no
            // crafting step runs.
            _anvilManager.ExitInteraction();
            _anvilManager.BreakProcess();
            ShowHidePanel(false, false);
        }
        private void CraftButtonClickedHandler()
        {
            _sfxCollection.CraftButtonSFX?.Post(_currentCamera.gameObject);
            // The transaction is built from the selected scheme. If it fails, the interaction is
            // ended just as with Escape, and the panel closes in both cases.
            if (_anvilManager.CreateTransaction(_selectedSchemeUI.AnvilScheme))
            {
                _anvilManager.Process();
            }
            else
            {
                _anvilManager.ExitInteraction();
                _anvilManager.BreakProcess();
            }

            ShowHidePanel(false, false);
        }
        private void SchemeChangeHandler(AnvilPresentation.Schemes p_schemes, AnvilSchemeUI p_schemeUi)
        {
            // Clicking the already selected scheme changes nothing, which avoids a
            // deselect-then-select of the same element.
            if (p_schemeUi == _selectedSchemeUI) return;

            _selectedSchemeUI?.Deselect();
            _selectedSchemeUI = p_schemeUi;
            _selectedSchemeUI.Select();

            // All category views are told the new category, so the highlight follows the chosen
            // scheme even when it lies in another list.
            SelectCategory(p_schemeUi.Category);

            BarSchemeSO barData = p_schemeUi.AnvilScheme.BarScheme;

            _rightColumn.Transform.gameObject.SetActive(true);
            // The information view receives the scheme and the amount produced by the scheme's
            // output item.
            _information.Update(p_schemeUi.Scheme, p_schemeUi.AnvilScheme.Output.ItemReference.GetAmount());
            _requirements.Update(barData);
            _renderModel.Update(p_schemeUi);
        }
        private void SelectCategory(AnvilSchemesCategory p_category)
        {
            foreach (var categoryUi in _categories)
            {
                categoryUi.UpdateSelection(p_category);
            }
        }

        private void StageChangedHandler(IWorkStationStageManager p_lastStage)
        {
            // Only anvil stages are kept. Other stage types leave _anvilManager as it was.
            if (_workStationUserManager.Stage is AnvilStageManager anvilManager)
            {
                _anvilManager = anvilManager;
                _anvilManager.OnStarted += StageStartedHandler;
            }
        }
        private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
        {
            // The handler removes itself so that it shows the panel once for each time an anvil
            // stage is assigned.
            _anvilManager.OnStarted -= StageStartedHandler;

            ShowHidePanel(true, false);

            return false;
        }
        #endregion
    }
}
