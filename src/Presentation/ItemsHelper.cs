/*
 * Wraps an inventory manager and a storage manager to count, list, add and remove items for
 * production screens. GetAmount counts both the inventory and the storages, but GetItems,
 * RemoveItem and AddItem use only the inventory.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Presentation {
    public class ItemsHelper {
        private readonly IStorageSceneManager _storagesManager;
        private readonly IInventoryObjectManager _inventoryManager;

        public ItemsHelper(IStorageSceneManager p_storagesManager, IInventoryObjectManager p_inventoryManager) {
            _storagesManager = p_storagesManager;
            _inventoryManager = p_inventoryManager;
        }

        /// <summary>
        /// Adds the inventory stack and the storage stack for the scheme's ID; a missing stack
        /// counts as 0. For example, 3 in the inventory and 7 in storage give 10.
        /// </summary>
        public int GetAmount(ItemSchemeSO p_scheme) {
            int t_amount = 0;

            // The scheme's ElementID is wrapped as a UlongID, the key both managers look stacks up
            // by.
            UlongID t_ulongID = new UlongID(p_scheme.ElementID.Value);

            ItemStack t_stack = _inventoryManager.GetStack(t_ulongID);
            if ( t_stack != null) {
                t_amount += t_stack.Amount;
            }
            
            ItemStack t_storageStack = _storagesManager.GetStack(t_ulongID);
            if( t_storageStack != null ) {
                t_amount += t_storageStack.Amount;
            }

            return t_amount;
        }

        /// <summary>
        /// Returns the inventory stacks for the fuel resources in resource order. Resources with no
        /// inventory stack are left out, so the list can be shorter than the array, and storages
        /// are not searched.
        /// </summary>
        public List<ItemStack> GetItems(WorkStationFuelResourceSO[] p_resources) {
            List<ItemStack> t_items = new List<ItemStack>();

            foreach (WorkStationFuelResourceSO t_resource in p_resources ) {
                UlongID t_ulongID = new UlongID(t_resource.ItemScheme.ElementID.Value);
                ItemStack t_stack = _inventoryManager.GetStack(t_ulongID);
                if ( t_stack != null) {
                    t_items.Add(t_stack);
                }
            }

            return t_items;
        }

        public void RemoveItem(Item p_item, int p_amount) {
            _inventoryManager.Remove(p_item, p_amount);
        }

        public void AddItem(ItemSchemeSO p_itemScheme, int p_amount) {
            _inventoryManager.Add(p_itemScheme, "", p_amount);
        }
    }
}
