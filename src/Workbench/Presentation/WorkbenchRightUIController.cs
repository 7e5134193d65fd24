/*
 * Drives the right-hand workbench sub-panel. It builds a details view and a requirements view over
 * two panel elements, shows a chosen scheme in both, and turns clicks on the craft button into an
 * OnCraftRequest event for whoever listens. The button label switches between the localized
 * "cancel" and "craft" texts as production starts and ends. Deactivation hides the requirements
 * tooltip and clears that view's current scheme. The button is fetched in the constructor, but the
 * two views are only built in OnStart, so ChangeData and the DetailsController and
 * RequirementsController properties need OnStart to have run.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using TMPro;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    public partial class WorkbenchRightUIController : PanelController
    {
        public event Action OnCraftRequest;

        internal WorkbenchPresentation.Details DetailsController => _detailsController;

        internal WorkbenchPresentation.Requirements RequirementsController => _requirementsController;

        public WorkbenchRightUIController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            _itemInfoTooltip = Tooltips["Hovered_Item_Info (Tooltip)"];
            _storagesManager = SceneContainer.GetElement<IStorageSceneManager>(true);
            // The craft button is looked up in element 4 of the parent panel's references, not in
            // this sub-panel's own elements.
            _craftButton = ParentPanel.
                PanelReferences.
                PanelElements[4].
                GetReference<Button>("Craft_Button");
        }

        public override void OnStart()
        {
            _inventoryManager = SceneContainer.Project.Player.GetElement<IInventoryObjectManager>(true);
            FetchElements();
            AssignToButtonsEvents();
        }

        public override void OnDispose()
        {
            UnassignToButtonsEvents();
        }

        private void FetchElements()
        {
            ItemsDatabaseSO itemsDatabase = SceneContainer.Project.Databases.GetElement<ItemsDatabaseSO>(true);
            _detailsController = new(PanelReferences.PanelElements[1]);
            _requirementsController = new(PanelReferences.PanelElements[3],
                itemsDatabase, _itemInfoTooltip);
        }

        private void AssignToButtonsEvents()
        {
            _craftButton.onClick.AddListener(PublishCraftRequest);
        }

        private void PublishCraftRequest()
        {
            OnCraftRequest?.Invoke();
        }

        private void UnassignToButtonsEvents()
        {
            // This removes every listener added by code to the button, not only
            // PublishCraftRequest.
            _craftButton.onClick.RemoveAllListeners();
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _requirementsController.ToggleTooltip(false, null);
            // Once CurrentScheme is null, the owning controller's material refresh does nothing
            // until a scheme is shown again through ChangeData.
            _requirementsController.CurrentScheme = null;
        }

        internal void ChangeData(WorkStationItemSchemeSO p_itemScheme, Dictionary<string, int> p_alreadyReservedMaterials)
        {
            _detailsController.Update(p_itemScheme);
            // The reserved materials are keyed by string, so the requirements view can show
            // amounts already taken by queued orders.
            _requirementsController.Update(p_itemScheme, p_alreadyReservedMaterials);
        }

        internal void OnStartProduce()
        {
            _craftButton.GetComponentInChildren<TextMeshProUGUI>().text =
                LocalizationManager.GetLocalizedText("UI", "cancel");
        }

        internal void OnEndProduce()
        {
            _craftButton.GetComponentInChildren<TextMeshProUGUI>().text =
                LocalizationManager.GetLocalizedText("UI", "craft");
        }

        public void ChangeCraftButtonInteractability(bool p_isInteractable)
        {
            _craftButton.interactable = p_isInteractable;
        }
    }
}
