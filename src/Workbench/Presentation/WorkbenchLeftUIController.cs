/*
 * Left panel controller for the workbench UI. The constructor only stores scroll sensitivity and
 * sounds; OnStart reads panel elements 1 to 4, builds an items helper from the scene storage
 * manager and the player's inventory, and creates the schemes column from them. SetupStageManager
 * writes the station name into the label found in OnStart, so OnStart must run first. Deactivation
 * disposes the column.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Production.Presentation;
using ElleLia.VF.Production.Workbench.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Settlement.Data;
using TMPro;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    public partial class WorkbenchLeftUIController : PanelController
    {
        /// <summary>
        /// Null until OnStart has created the column.
        /// </summary>
        internal WorkbenchSchemesColumn ListController => _listController;

        /// <summary>
        /// Both values are only stored here; OnStart passes them on to WorkbenchSchemesColumn.
        /// </summary>
        public WorkbenchLeftUIController(ref PanelControllerBaseData p_baseData,
                                         float  p_scrollSensitivity,
                                         WorkbenchLeftUISFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            _scrollSensitivity = p_scrollSensitivity;
            _sfxCollection = p_sfxCollection;
        }

        public override void OnStart()
        {
            base.OnStart();

            IStorageSceneManager   storageSceneManager   = this.SceneContainer.GetElement<IStorageSceneManager>();
            IInventoryObjectManager inventoryObjectManager = this.SceneContainer.Project.Player.GetElement<IInventoryObjectManager>();

            // Element 4 holds both the Name and Category labels; the Name label is kept for
            // SetupStageManager, while the Category label goes straight to the column.
            _nameLabel                                  = this.PanelReferences.PanelElements[4].GetReference<TextMeshProUGUI>("Name");
            TextMeshProUGUI categoryLabel                = this.PanelReferences.PanelElements[4].GetReference<TextMeshProUGUI>("Category");
            this._itemsHelper      = new ItemsHelper(storageSceneManager, inventoryObjectManager);
            // Elements 1, 2 and 3 are handed to the column together with the helper, so the
            // panel's element order must match these indices.
            this._listController = new WorkbenchSchemesColumn(this.PanelReferences.PanelElements[1],
                                                              this._itemsHelper,
                                                              this.PanelReferences.PanelElements[2],
                                                              this.PanelReferences.PanelElements[3],
                                                              categoryLabel,
                                                              this.SceneContainer,
                                                              this._scrollSensitivity,
                                                              this._sfxCollection);
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            // Base deactivation runs before the column is disposed.
            _listController.Dispose();
        }

        public void SetupStageManager(WorkbenchStageManager p_manager)
        {
            _nameLabel.text = p_manager.InteractableName;
        }
    }
}
