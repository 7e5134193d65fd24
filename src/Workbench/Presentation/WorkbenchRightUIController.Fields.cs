/*
 * Holds the state of the workbench's right-hand panel. The tooltip, storage manager and craft
 * button are readonly and fixed at construction, while the inventory manager and the detail and
 * requirement controllers can be assigned later.
 */
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Settlement.Logic;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    public partial class WorkbenchRightUIController
    {
        private readonly TooltipController _itemInfoTooltip;
        private readonly IStorageSceneManager _storagesManager;
        private readonly Button _craftButton;

        private IInventoryObjectManager _inventoryManager;
        private WorkbenchPresentation.Details _detailsController;
        private WorkbenchPresentation.Requirements _requirementsController;
    }
}
