/*
 * The items an object carries are tracked as stacks, grouped first by scheme ID and then by item
 * instance. Each add first checks the weight limit and then goes through Put, which merges into a
 * stack GetStack finds or opens a new one. Each ID-based removal gathers the matching stacks
 * through Find, checks that they hold enough, and empties them through Take, which drops empty
 * stacks and empty scheme groups. Every successful add, remove or load raises OnInventoryUpdate.
 * ItemUsageObjectManager takes one item out of the same container's inventory and puts its
 * used-out item back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Save.Logic;

namespace ElleLia.VF.Items.Inventory.Logic
{
    /// <summary>
    /// The items an object carries. Stackable items of one scheme share one stack; each non-stackable item has its own.
    /// An ID with Uint2 = 0 stands for the whole scheme. p_guid: when not empty, only the item with that guid.
    /// Adding and removing are all-or-nothing: false and no change when it cannot be done in full.
    /// </summary>
    public interface IInventoryObjectManager
    {
        event Action OnInventoryUpdate;

        /// <summary>Scheme ID → (item → its stack).</summary>
        IReadOnlyDictionary<UintID, Dictionary<Item, ItemStack>> ItemStacksLookup { get; }

        bool Add(Item p_item, int p_amount = 1);
        bool Add(ItemSchemeSO p_scheme, string p_guid, int p_amount = 1);
        bool Add(ulong p_id, string p_guid, int p_amount = 1);
        bool Add(ItemReference p_reference);

        bool Remove(ItemStack p_stack);
        bool Remove(Item p_item, int p_amount = 1);
        bool Remove(ItemSchemeSO p_scheme, string p_guid, int p_amount = 1);
        bool Remove(uint p_schemeID, string p_guid, int p_amount = 1);
        bool Remove(ItemReference p_reference);

        ItemStack GetStack(Item p_item);
        ItemStack GetStack(ItemSchemeSO p_scheme);
        ItemStack GetStack(ItemReference p_reference);
        ItemStack GetStack(UlongID p_id, string p_guid = "");
        ItemStack GetStack(ulong p_id, string p_guid = "");
        ItemStack GetStack(uint p_schemeID);

        ItemStack[] GetStacks(ItemSchemeSO p_scheme);
        ItemStack[] GetStacks(UlongID p_id);
        ItemStack[] GetStacks(ItemCategorySO p_category);

        int GetItemAmount(ItemSchemeSO p_scheme);
        bool HasItem(ItemSchemeSO p_scheme, int requiredAmount = 1);
        bool HasItem(Item p_item, int requiredAmount = 1);
    }

    public class InventoryObjectManager : LogicManager<IObjectContainer>, IInventoryObjectManager, ISavable
    {
        public const string SAVE_REGISTER_ID = "inventory";

        public event Action OnInventoryUpdate;

        /// <summary>
        /// Outer key is the scheme's UintID, inner key the item instance; Take removes empty inner
        /// dictionaries, so a scheme key is present only while it has stacks.
        /// </summary>
        private readonly Dictionary<UintID, Dictionary<Item, ItemStack>> _lookup = new();
        /// <summary>
        /// Zero or negative means no limit (see CanCarry).
        /// </summary>
        private readonly float _maxWeight;

        public IReadOnlyDictionary<UintID, Dictionary<Item, ItemStack>> ItemStacksLookup => _lookup;
        /// <summary>
        /// Recomputed from every stack on each call, e.g. 3 × 0.5 and 1 × 2.0 give 3.5.
        /// </summary>
        public float Weight => AllStacks().Sum(x => x.Item.Weight * x.Amount);
        public string SaveRegisterID => SAVE_REGISTER_ID;
        public bool CanSaveObject => true;

        /// <param name="p_maxWeight">what the object can carry; no limit if not positive</param>
        public InventoryObjectManager(IObjectContainer p_container, float p_maxWeight) : base(p_container)
        {
            _maxWeight = p_maxWeight;
        }

        #region Add

        public bool Add(Item p_item, int p_amount = 1)
        {
            // The whole amount's weight is checked before anything changes.
            if (p_item == null || p_amount <= 0 || !CanCarry(p_item.Weight * p_amount))
            {
                return false;
            }

            // Put merges into an existing stack for this item when GetStack finds one.
            Put(p_item, p_amount);
            OnInventoryUpdate?.Invoke();
            return true;
        }

        public bool Add(ItemSchemeSO p_scheme, string p_guid, int p_amount = 1)
        {
            if (p_scheme == null || p_amount <= 0 || !CanCarry(p_scheme.Data.Weight * p_amount))
            {
                return false;
            }

            // A stackable kind gets one instance carrying the whole amount; its guid is not
            // generated, so an empty p_guid gives Guid.Empty.
            if (p_scheme.Data.IsStackable)
            {
                Put(p_scheme.CreateEntityInstance(Container.Scene, 0, p_guid), p_amount);
            }
            else
            {
                // A non-stackable kind gets one instance per unit; each gets a new guid when
                // p_guid is empty, else all of them parse the same p_guid.
                for (int i = 0; i < p_amount; i++)
                {
                    Put(p_scheme.CreateEntityInstance(Container.Scene, 0, p_guid, true), 1);
                }
            }

            OnInventoryUpdate?.Invoke();
            return true;
        }

        public bool Add(ulong p_id, string p_guid, int p_amount = 1)
        {
            var id = new UlongID(p_id);
            // The scheme is found from the ID's first half; an unknown scheme refuses the add.
            var scheme = Container.Scene.Project.Databases.GetDatabaseElement<ItemSchemeSO>(id.GetUintID(), true);
            if (scheme == null)
            {
                return false;
            }

            // Uint2 = 0 names the whole scheme, so instance numbering is left to the scheme
            // overload.
            if (id.Uint2 == 0)
            {
                return Add(scheme, p_guid, p_amount);
            }

            // each non-stackable item has its own stack
            if (!scheme.Data.IsStackable && p_amount > 1)
            {
                // The total weight is checked first, then each unit is added through Add(Item),
                // which checks weight and raises the update again; All stops at the first false.
                return CanCarry(scheme.Data.Weight * p_amount)
                    && Enumerable.Range(0, p_amount).All(x => Add(scheme.CreateEntityInstance(Container.Scene, id.Uint2, p_guid, true)));
            }

            // Stackable kinds, or a single non-stackable unit, keep the ID's Uint2 and the given
            // guid, which is not generated when empty.
            return Add(scheme.CreateEntityInstance(Container.Scene, id.Uint2, p_guid), p_amount);
        }

        public bool Add(ItemReference p_reference)
        {
            // The amount comes from the reference; a null reference adds nothing.
            return p_reference != null && Add(p_reference.ItemScheme, "", p_reference.GetAmount());
        }

        #endregion

        #region Remove

        public bool Remove(ItemStack p_stack)
        {
            // The stack's whole amount is removed, through the same path as removing an item.
            return p_stack != null && Remove(p_stack.Item, p_stack.Amount);
        }

        public bool Remove(Item p_item, int p_amount = 1)
        {
            // For a stackable item, another instance with the same ID resolves to the held stack.
            var stack = GetStack(p_item);
            if (stack == null || stack.Amount < p_amount)
            {
                return false;
            }

            Take(stack, p_amount);
            OnInventoryUpdate?.Invoke();
            return true;
        }

        public bool Remove(ItemSchemeSO p_scheme, string p_guid, int p_amount = 1)
        {
            // Instance number 0 makes Find match every stack of the scheme, narrowed only by
            // p_guid.
            return p_scheme != null && Remove(new UlongID(p_scheme.ElementID.Value, 0u), p_guid, p_amount);
        }

        public bool Remove(uint p_schemeID, string p_guid, int p_amount = 1)
        {
            return Remove(new UlongID(p_schemeID, 0u), p_guid, p_amount);
        }

        public bool Remove(ItemReference p_reference)
        {
            return p_reference != null && Remove(p_reference.ItemScheme, "", p_reference.GetAmount());
        }

        private bool Remove(UlongID p_id, string p_guid, int p_amount)
        {
            // The matches are copied into an array first, because Take removes entries from the
            // dictionaries that Find enumerates.
            var stacks = Find(p_id, p_guid).ToArray();
            // The matched stacks must hold enough together, else nothing is taken, e.g. stacks of
            // 2 and 3 cover a request of 4.
            if (p_amount <= 0 || stacks.Sum(x => x.Amount) < p_amount)
            {
                return false;
            }

            foreach (var stack in stacks)
            {
                // Stacks are drained in dictionary order: in the 2 + 3 example the first gives 2
                // and is dropped, the second gives 2 and keeps 1.
                int taken = Math.Min(stack.Amount, p_amount);
                Take(stack, taken);
                p_amount -= taken;
                if (p_amount == 0)
                {
                    break;
                }
            }

            OnInventoryUpdate?.Invoke();
            return true;
        }

        #endregion

        #region Queries

        public ItemStack GetStack(Item p_item)
        {
            // Stacks are grouped by the scheme half of the item's ID.
            if (p_item == null || !_lookup.TryGetValue(p_item.ID.GetUintID(), out var stacks))
            {
                return null;
            }

            // The exact instance is found first.
            if (stacks.TryGetValue(p_item, out var stack))
            {
                return stack;
            }

            // another instance of a stackable item stands for its stack
            return p_item.IsStackable ? stacks.Values.FirstOrDefault(x => x.Item.ID == p_item.ID) : null;
        }

        /// <summary>
        /// With instance number 0 this is the first stack of the scheme, in dictionary order.
        /// </summary>
        public ItemStack GetStack(ItemSchemeSO p_scheme) => p_scheme == null ? null : GetStack(new UlongID(p_scheme.ElementID.Value, 0u));

        public ItemStack GetStack(ItemReference p_reference) => p_reference == null ? null : GetStack(p_reference.ItemScheme);

        /// <summary>
        /// When several stacks match, the first in dictionary order is returned.
        /// </summary>
        public ItemStack GetStack(UlongID p_id, string p_guid = "") => Find(p_id, p_guid).FirstOrDefault();

        public ItemStack GetStack(ulong p_id, string p_guid = "") => GetStack(new UlongID(p_id), p_guid);

        public ItemStack GetStack(uint p_schemeID) => GetStack(new UlongID(p_schemeID, 0u));

        public ItemStack[] GetStacks(ItemSchemeSO p_scheme) => p_scheme == null ? new ItemStack[0] : GetStacks(new UlongID(p_scheme.ElementID.Value, 0u));

        public ItemStack[] GetStacks(UlongID p_id) => Find(p_id, "").ToArray();

        /// <summary>
        /// Every stack is scanned; items are compared by their ItemCategory.
        /// </summary>
        public ItemStack[] GetStacks(ItemCategorySO p_category) => AllStacks().Where(x => x.Item.ItemCategory == p_category).ToArray();

        public int GetItemAmount(ItemSchemeSO p_scheme) => GetStacks(p_scheme).Sum(x => x.Amount);

        public bool HasItem(ItemSchemeSO p_scheme, int requiredAmount = 1) => GetItemAmount(p_scheme) >= requiredAmount;

        /// <summary>
        /// An item that is not held counts as amount 0.
        /// </summary>
        public bool HasItem(Item p_item, int requiredAmount = 1) => (GetStack(p_item)?.Amount ?? 0) >= requiredAmount;

        #endregion

        #region Save

        // Each stack: its item (ID, guid and a register of its own state) and amount.
        public void Save(ISaveRegisterController p_register)
        {
            // One array snapshot keeps items and amounts in the same order, so amount i belongs to
            // item i when loading.
            var stacks = AllStacks().ToArray();
            ItemsUtils.SaveItems(p_register, 0, stacks.Select(x => x.Item).ToArray());
            // Amounts go to index 3 as one int array that lines up with the items saved from index
            // 0.
            p_register.SetValue(3, stacks.Select(x => x.Amount).ToArray());
        }

        public void Load(ILoadRegisterController p_register)
        {
            // Items come back in the saved order and line up with the amounts read from index 3.
            var items = ItemsUtils.LoadItems(p_register, 0, Container.Scene);
            var amounts = p_register.GetValue<int[]>(3);
            // The current contents are dropped and fully replaced by what was saved.
            _lookup.Clear();
            for (int i = 0; i < items.Length; i++)
            {
                // Null entries are skipped together with their amount.
                if (items[i] != null)
                {
                    // Put merges entries that resolve to the same stack, so their amounts add up.
                    Put(items[i], amounts[i]);
                }
            }

            OnInventoryUpdate?.Invoke();
        }

        #endregion

        /// <summary>
        /// E.g. a limit of 10 while carrying 8 lets 2.0 more in but refuses 3.0.
        /// </summary>
        private bool CanCarry(float p_weight) => _maxWeight <= 0f || Weight + p_weight <= _maxWeight;

        private IEnumerable<ItemStack> AllStacks() => _lookup.Values.SelectMany(x => x.Values);

        private IEnumerable<ItemStack> Find(UlongID p_id, string p_guid)
        {
            // No stacks for the scheme gives an empty result rather than null.
            if (!_lookup.TryGetValue(p_id.GetUintID(), out var stacks))
            {
                return Enumerable.Empty<ItemStack>();
            }

            // Uint2 = 0 matches every instance of the scheme; a guid is compared with
            // Guid.ToString(), which is lowercase with hyphens, so other spellings of the same
            // guid do not match.
            return stacks.Values.Where(x => (p_id.Uint2 == 0 || x.Item.ID == p_id)
                && (string.IsNullOrEmpty(p_guid) || x.Item.Guid.ToString() == p_guid));
        }

        private void Put(Item p_item, int p_amount)
        {
            // Merging relies on GetStack, so a stackable item joins a stack whose item has the
            // same ID.
            var existing = GetStack(p_item);
            if (existing != null)
            {
                existing.Amount += p_amount;
                return;
            }

            var schemeID = p_item.ID.GetUintID();
            if (!_lookup.TryGetValue(schemeID, out var stacks))
            {
                // The scheme group is created the first time one of its items is put in.
                _lookup[schemeID] = stacks = new Dictionary<Item, ItemStack>();
            }

            // The new stack is keyed by this item instance.
            stacks[p_item] = new ItemStack(Container.Scene, p_item, p_amount);
        }

        private void Take(ItemStack p_stack, int p_amount)
        {
            // Callers make sure the stack holds at least p_amount, so the amount never goes below
            // zero.
            p_stack.Amount -= p_amount;
            if (p_stack.Amount > 0)
            {
                return;
            }

            var schemeID = p_stack.Item.ID.GetUintID();
            // The empty stack is dropped, then its scheme group too when nothing is left in it.
            _lookup[schemeID].Remove(p_stack.Item);
            if (_lookup[schemeID].Count == 0)
            {
                _lookup.Remove(schemeID);
            }
        }
    }

    /// <summary>The player's inventory.</summary>
    public class InventoryPlayerManager : InventoryObjectManager
    {
        public InventoryPlayerManager(IObjectContainer p_container, float p_maxWeight) : base(p_container, p_maxWeight)
        {
        }
    }

    /// <summary>Using (eating, drinking...) items of the object's inventory.</summary>
    public interface IItemUsageObjectManager
    {
        event Action<UsableItem> OnUsedItem;
    }

    public class ItemUsageObjectManager : LogicManager<IObjectContainer>, IItemUsageObjectManager
    {
        public event Action<UsableItem> OnUsedItem;

        public ItemUsageObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }

        /// <summary>Uses one p_item of the inventory up; it becomes its UsedOutItem, if it has one.</summary>
        public bool Use(UsableItem p_item)
        {
            // Without an inventory in the container nothing can be used.
            var inventory = Container.GetElement<IInventoryObjectManager>(true);
            // The item is removed first, so nothing else happens when it is not held.
            if (inventory == null || !inventory.Remove(p_item, 1))
            {
                return false;
            }

            // The used-out item is added as its reference describes.
            if (p_item.UsableData.UsedOutItem?.ItemScheme != null)
            {
                inventory.Add(p_item.UsableData.UsedOutItem);
            }

            // Raised only after the item was actually taken out.
            OnUsedItem?.Invoke(p_item);
            return true;
        }
    }
}
