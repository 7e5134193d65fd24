using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.VF.Items.Data
{
    /// <summary>Item data that has a model to show in the world or in hands.</summary>
    public interface IPrefabItemData
    {
        GameObject GetPrefab(Gender p_gender, bool p_forPlayer);
    }

    /// <summary>Data of an item used up bit by bit (Durability = its full usage value, or null if unlimited).</summary>
    [Serializable]
    public class UsableData : ItemData
    {
        [SerializeField] private bool _hasDurability = true;
        [SerializeField] private int _durability = 100;
        [SerializeField, Tooltip("What the item becomes when used up (e.g. an empty waterskin).")]
        private ItemReference _usedOutItem;

        public int? Durability => _hasDurability ? _durability : null;
        public ItemReference UsedOutItem => _usedOutItem;
    }

    /// <summary>An item used (eaten, drunk...) through IItemUsageObjectManager.</summary>
    [CreateAssetMenu(menuName = "Schemes/Items/Usable Item Scheme")]
    public class UsableSchemeSO : ItemSchemeSO
    {
        [SerializeField] private UsableData _usableData = new UsableData();

        public override ItemData Data => _usableData;

        protected override Item CreateItem(UlongID p_id, Guid p_guid) => new UsableItem(p_id, p_guid, _usableData);
    }

    public class UsableItem : Item
    {
        /// <summary>Factors of the item's effects when used (e.g. the settlement's potion bonus); they multiply.</summary>
        public event Func<float> OnGetEffectsModifier;

        public UsableData UsableData { get; }
        public float UsageValue { get; set; }

        public UsableItem(UlongID p_id, Guid p_guid, UsableData p_data) : base(p_id, p_guid, p_data)
        {
            UsableData = p_data;
            UsageValue = p_data.Durability ?? 0;
        }

        public float GetEffectsModifier()
        {
            float modifier = 1f;
            if (OnGetEffectsModifier != null)
            {
                foreach (Func<float> factor in OnGetEffectsModifier.GetInvocationList())
                {
                    modifier *= factor();
                }
            }

            return modifier;
        }

        // What is left to use (e.g. a waterskin's water).
        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, UsageValue);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            UsageValue = p_register.GetValue<float>(0);
        }
    }

    /// <summary>A container of a liquid (e.g. water in a waterskin): UsageValue is what it holds.</summary>
    [Serializable]
    public class BufferData : UsableData
    {
        // each container holds its own amount
        public override bool IsStackable => false;
    }

    [CreateAssetMenu(menuName = "Schemes/Items/Buffer Item Scheme")]
    public class BufferSchemeSO : ItemSchemeSO
    {
        [SerializeField] private BufferData _bufferData = new BufferData();

        public override ItemData Data => _bufferData;
        public BufferData BufferData => _bufferData;

        protected override Item CreateItem(UlongID p_id, Guid p_guid) => new BufferItem(p_id, p_guid, _bufferData);
    }

    public class BufferItem : UsableItem
    {
        public BufferItem(UlongID p_id, Guid p_guid, BufferData p_data) : base(p_id, p_guid, p_data)
        {
        }
    }
}
