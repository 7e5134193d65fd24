/*
 * Supplies the forge radial menu content to the construction UI controller. The constructor hooks
 * the controller's group request and the production manager's item updates. While pliers are
 * equipped, each such update rebuilds a group made of the default exit tab plus one entry per
 * distinct ingot in the inventory. Once a group is built, inventory changes rebuild it too. The
 * group is cached and handed out only while pliers are equipped.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Logic;

namespace ElleLia.VF.Production.Presentation
{
    internal class ForgeRadialMenu
    {
        private readonly IObjectContainer _playerContainer;
        private readonly IInventoryObjectManager _playerInventoryManager;
        private readonly IProductionObjectManager _playerProductionManager;
        private readonly ConstructionUIController _constructionUIController;
        private ForgeRadialGroup _radialGroup;

        public ForgeRadialMenu(IObjectContainer p_playerContainer)
        {
            _playerContainer = p_playerContainer;
            _playerInventoryManager = _playerContainer.GetElement<IInventoryObjectManager>(true);
            _playerProductionManager = _playerContainer.GetElement<IProductionObjectManager>(true);
            _constructionUIController = _playerContainer.Scene.GetElement<IUiSceneManager>(true)
                .GetPanel<ConstructionUIController>("");
            _constructionUIController.OnGetConstructionGroup += GetConstructionGroupHandler;
            _playerProductionManager.OnItemUpdated += ItemUpdatedHandler;
        }

        private void TryCreateGroup()
        {
            if (_playerProductionManager.IsPliersEquipped())
            {
                CreateGroup();
            }
        }

        private void CreateGroup()
        {
            var t_elements = new List<IConstructionUIElement>();
            t_elements.Add(_constructionUIController.UIData.DefaultExitTab);
            ItemStack[] t_itemStacks = _playerProductionManager.GetIngotsFromInventory();
            
            List<ItemStack> t_convertedStacks = ConvertStacks(t_itemStacks);
            foreach (var t_itemStack in t_convertedStacks)
            {
                var t_radialElement = new ForgeRadialElement(t_itemStack);
                t_elements.Add(t_radialElement);
            }
            _radialGroup = new ForgeRadialGroup(t_elements.ToArray());
            // Detaching first keeps exactly one inventory handler, however many times the group is
            // rebuilt.
            _playerInventoryManager.OnInventoryUpdate -= InventoryUpdateHandler;
            _playerInventoryManager.OnInventoryUpdate += InventoryUpdateHandler;
        }

        /// <summary>
        /// Keeps the first stack for each item ID in input order, e.g. stacks with IDs 5, 7, 5 give
        /// the first 5 and the 7, so each ingot type appears once.
        /// </summary>
        private List<ItemStack> ConvertStacks(ItemStack[] p_itemStacks)
        {
            var t_list = new List<ItemStack>();
            foreach (var t_stack in p_itemStacks)
            {
                if (!t_list.Any(x => x.Item.ID == t_stack.Item.ID))
                {
                    t_list.Add(t_stack);
                }
            }
            return t_list;
        }

        private IConstructionUIGroup GetConstructionGroupHandler()
        {
            // Returns null when pliers are not equipped or no group was ever built, even if an
            // earlier group is still cached.
            if (!_playerProductionManager.IsPliersEquipped() || _radialGroup == null)
            {
                return null;
            }
            return _radialGroup;
        }

        private void ItemUpdatedHandler()
        {
            TryCreateGroup();
        }

        private void InventoryUpdateHandler()
        {
            TryCreateGroup();
        }
    }
}
