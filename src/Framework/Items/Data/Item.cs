/*
 * Defines runtime item instances and the inspector data they come from. An Item wraps a scheme's
 * ItemData and forwards its display properties, an ItemStack pairs an item with an amount, and an
 * ItemReference names a scheme and amount. ItemsUtils saves a list of items as three parallel
 * arrays plus one child save register per item. On load it rebuilds the items through the scheme
 * database and lets each one read its own register. It also copies per-statistic modifier lists
 * and adds to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    /// <summary>An instance of an item scheme. ID: the scheme's ID in Uint1, the instance number in Uint2.</summary>
    public abstract class Item
    {
        /// <summary>
        /// LoadItems splits this ID to find the scheme and passes Uint2 to the new instance.
        /// </summary>
        public UlongID ID { get; }
        public Guid Guid { get; }
        public ItemData Data { get; }

        public string Name => Data.Name;
        public string Description => Data.Description;
        public Sprite Icon => Data.Icon;
        public float Weight => Data.Weight;
        public ItemCategorySO ItemCategory => Data.Category;
        public bool IsStackable => Data.IsStackable;

        protected Item(UlongID p_id, Guid p_guid, ItemData p_data)
        {
            ID = p_id;
            Guid = p_guid;
            Data = p_data;
        }

        /// <summary>
        /// Delegates to the data, passing a function that gets each x's modifier for this item
        /// instance.
        /// </summary>
        public int GetValue() => Data.GetValue(x => x.GetModifier(this));

        // The inventory's save writes and reads the item's own state through these.
        internal void Save(ISaveRegisterController p_register) => OnSave(p_register);

        internal void Load(ILoadRegisterController p_register) => OnLoad(p_register);

        /// <summary>
        /// Empty by default, so an item with no extra state writes nothing to its register.
        /// </summary>
        protected virtual void OnSave(ISaveRegisterController p_register)
        {
        }

        protected virtual void OnLoad(ILoadRegisterController p_register)
        {
        }
    }

    /// <summary>An amount of one item.</summary>
    public class ItemStack
    {
        public Item Item { get; }
        /// <summary>
        /// Settable, so the amount changes in place.
        /// </summary>
        public int Amount { get; set; }

        public ItemStack(ISceneContainer p_scene, Item p_item, int p_amount)
        {
            Item = p_item;
            Amount = p_amount;
        }

        public ItemStack(ItemStack p_other)
        {
            // Copies the amount but shares the same Item instance.
            Item = p_other.Item;
            Amount = p_other.Amount;
        }
    }

    /// <summary>A scheme and an amount, set in the inspector.</summary>
    [Serializable]
    public class ItemReference
    {
        [SerializeField] private ItemSchemeSO _itemScheme;
        [SerializeField] private int _amount = 1;

        public ItemSchemeSO ItemScheme => _itemScheme;

        public int GetAmount() => _amount;
    }

    [Serializable]
    public class InspectorItem
    {
        [SerializeField] private ItemReference _itemReference;

        public ItemReference ItemReference => _itemReference;
    }

    /// <summary>Modifiers of one statistic.</summary>
    [Serializable]
    public class StatModifiersReference
    {
        [SerializeField] private UintID _statID;
        [SerializeField] private List<StatisticModifier> _modifiers = new();

        public UintID StatID => _statID;
        public List<StatisticModifier> Modifiers => _modifiers;

        public StatModifiersReference(UintID p_statID, IEnumerable<StatisticModifier> p_modifiers)
        {
            _statID = p_statID;
            // The list is copied, so later additions don't reach the caller's collection; the
            // modifier objects themselves are shared.
            _modifiers = new List<StatisticModifier>(p_modifiers);
        }
    }

    public static class ItemsUtils
    {
        /// <summary>
        /// The register ID given to each item's child register.
        /// </summary>
        public const string ITEM_SAVE_REGISTER_ID = "item";

        /// <summary>Saves items at p_index..p_index + 2: their IDs, guids and a register of each one's own state.</summary>
        internal static void SaveItems(ISaveRegisterController p_register, int p_index, IReadOnlyList<Item> p_items)
        {
            // One child register per item, at the item's position, so the three saved arrays line
            // up by index.
            var itemRegisters = new Guid[p_items.Count];
            for (int i = 0; i < p_items.Count; i++)
            {
                itemRegisters[i] = p_register.CreateRuntimeRegister(ITEM_SAVE_REGISTER_ID);
                // The item's own state is written later, when RunSave handles this subscription
                // after the owner's save returns.
                p_register.SubscribeRuntimeRegisterSaveCallback(itemRegisters[i], p_items[i].Save);
            }

            // Uses fixed indices, so the in-order cursor ends at p_index + 2 and the next in-order
            // write goes to p_index + 3.
            p_register.SetValue(p_index, p_items.Select(x => x.ID.Value).ToArray());
            p_register.SetValue(p_index + 1, p_items.Select(x => x.Guid.ToString()).ToArray());
            p_register.SetValue(p_index + 2, itemRegisters);
        }

        /// <summary>The items SaveItems saved, created again (null where the scheme is gone); each then loads its own state.</summary>
        internal static Item[] LoadItems(ILoadRegisterController p_register, int p_index, ISceneContainer p_scene)
        {
            var ids = p_register.GetValue<ulong[]>(p_index);
            var guids = p_register.GetValue<string[]>(p_index + 1);
            var itemRegisters = p_register.GetValue<Guid[]>(p_index + 2);
            // All three arrays are read by the same i, in the order SaveItems wrote them.
            var items = new Item[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                var id = new UlongID(ids[i]);
                // If the scheme isn't found, ?. leaves null in that slot instead of an item.
                items[i] = p_scene.Project.Databases.GetDatabaseElement<ItemSchemeSO>(id.GetUintID(), true)?.CreateEntityInstance(p_scene, id.Uint2, guids[i]);
                if (items[i] != null)
                {
                    // Only found items subscribe, so a missing item's child register is never
                    // read; the others load their state after the owner's load returns.
                    p_register.SubscribeRuntimeRegisterLoadCallback(itemRegisters[i], items[i].Load);
                }
            }

            return items;
        }

        /// <summary>A copy an item can change without changing its scheme.</summary>
        public static StatModifiersReference[] CopyStatModifiers(StatModifiersReference[] p_source)
        {
            if (p_source == null)
            {
                // A null source gives an empty array, never null.
                return new StatModifiersReference[0];
            }

            var copy = new StatModifiersReference[p_source.Length];
            for (int i = 0; i < p_source.Length; i++)
            {
                // Each reference and its list are new, so adding to the copy leaves the source's
                // lists unchanged.
                copy[i] = new StatModifiersReference(p_source[i].StatID, p_source[i].Modifiers);
            }

            return copy;
        }

        /// <summary>Adds p_modifier to the modifiers of p_statID (creating them when missing).</summary>
        internal static StatModifiersReference[] AddStatisticModifier(StatModifiersReference[] p_modifiers, UintID p_statID, StatisticModifier p_modifier)
        {
            foreach (var reference in p_modifiers)
            {
                // On a match the modifier is appended in place and the same array is returned.
                if (reference.StatID == p_statID)
                {
                    reference.Modifiers.Add(p_modifier);
                    return p_modifiers;
                }
            }

            // With no match the array grows by one; for example, 2 references become 3 with the
            // new one last, so callers must keep the returned array.
            var result = new StatModifiersReference[p_modifiers.Length + 1];
            p_modifiers.CopyTo(result, 0);
            result[p_modifiers.Length] = new StatModifiersReference(p_statID, new[] { p_modifier });
            return result;
        }
    }
}
