using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>
    /// The settlement's storages seen as one: a stack returned here is the total of all storages
    /// (its Item is the first one found); adding goes to the first storage that can hold it all.
    /// </summary>
    public interface IStorageSceneManager
    {
        /// <summary>Storage object → its inventory.</summary>
        IReadOnlyDictionary<IObjectContainer, IInventoryObjectManager> StorageItemsLookup { get; }

        ItemStack GetStack(ItemSchemeSO p_scheme);
        ItemStack GetStack(UlongID p_id);
        int GetItemAmount(ItemSchemeSO p_scheme);
        bool Add(ItemStack p_stack);
        bool Remove(ItemStack p_stack);
    }

    public class StorageSceneManager : LogicManager<ISceneContainer>, IStorageSceneManager
    {
        private readonly Dictionary<IObjectContainer, IInventoryObjectManager> _storages = new();

        public IReadOnlyDictionary<IObjectContainer, IInventoryObjectManager> StorageItemsLookup => _storages;

        public StorageSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        /// <summary>Registers a storage object (its inventory is the IInventoryObjectManager of its container).</summary>
        public void AddStorage(IObjectContainer p_storage)
        {
            var inventory = p_storage.GetElement<IInventoryObjectManager>(true);
            if (inventory != null)
            {
                _storages[p_storage] = inventory;
            }
        }

        public ItemStack GetStack(ItemSchemeSO p_scheme) => p_scheme == null ? null : GetStack(new UlongID(p_scheme.ElementID.Value, 0u));

        public ItemStack GetStack(UlongID p_id)
        {
            var stacks = _storages.Values.SelectMany(x => x.GetStacks(p_id)).ToArray();
            return stacks.Length == 0 ? null : new ItemStack(Container, stacks[0].Item, stacks.Sum(x => x.Amount));
        }

        public int GetItemAmount(ItemSchemeSO p_scheme) => _storages.Values.Sum(x => x.GetItemAmount(p_scheme));

        public bool Add(ItemStack p_stack)
        {
            return p_stack != null && _storages.Values.Any(x => x.Add(p_stack.Item, p_stack.Amount));
        }

        /// <summary>Removes p_stack.Amount of its item (of its scheme if stackable) from the storages, all or nothing.</summary>
        public bool Remove(ItemStack p_stack)
        {
            if (p_stack?.Item == null)
            {
                return false;
            }

            if (!p_stack.Item.IsStackable)
            {
                return _storages.Values.Any(x => x.Remove(p_stack.Item, p_stack.Amount));
            }

            var holders = _storages.Values.Select(x => (inventory: x, stack: x.GetStack(p_stack.Item))).Where(x => x.stack != null).ToArray();
            int left = p_stack.Amount;
            if (left <= 0 || holders.Sum(x => x.stack.Amount) < left)
            {
                return false;
            }

            foreach (var (inventory, stack) in holders)
            {
                int taken = System.Math.Min(stack.Amount, left);
                inventory.Remove(stack.Item, taken);
                left -= taken;
                if (left == 0)
                {
                    break;
                }
            }

            return true;
        }
    }
}
