/*
 * Defines tools and cloths: equippable items that are not stackable and carry their own durability
 * and statistic modifiers. A scheme asset holds the authored data and builds a ToolItem or
 * ClothItem from it. The shared base constructor starts the instance at full authored durability
 * and keeps the modifiers returned by ItemsUtils.CopyStatModifiers as its own StatModifiers. The
 * durability setters keep the current value between zero and the maximum. Saving writes durability
 * and modifiers to register slots 0 to 4, and ToolItem adds its sharpening counters in slots 5 and
 * 6, which loading reads back in the same order.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.VF.Construction.Data
{
    /// <summary>
    /// In the shown code, None only makes IsDurable false on the data, and Degrading is the
    /// serialized default.
    /// </summary>
    public enum DurabilityType
    {
        None = 0,
        Degrading = 1
    }

    /// <summary>
    /// Implemented by DurableEquippableItem. The maximum is a ushort (0 to 65535), while the
    /// current value is a float so fractional wear can be kept.
    /// </summary>
    public interface IDurableItem
    {
        ushort MaxDurability { get; }
        float Durability { get; }

        void SetMaxDurability(ushort p_value);
        void SetDurability(float p_value);
    }

    /// <summary>Data of an equippable item that wears out.</summary>
    [Serializable]
    public abstract class DurableItemData : ItemData, IPrefabItemData
    {
        /// <summary>
        /// Source of the models and the authored modifiers; StatModifiers and GetPrefab below
        /// forward to it.
        /// </summary>
        [SerializeField] private EquippableItemData _equippableData = new EquippableItemData();
        [SerializeField] private DurabilityType _durabilityType = DurabilityType.Degrading;
        /// <summary>
        /// Each instance starts with both its maximum and its current durability at this value (100
        /// unless set in the asset).
        /// </summary>
        [SerializeField] private ushort _maxDurability = 100;

        public EquippableItemData EquippableData => _equippableData;
        public DurabilityType DurabilityType => _durabilityType;
        public bool IsDurable => _durabilityType != DurabilityType.None;
        public ushort MaxDurability => _maxDurability;
        public StatModifiersReference[] StatModifiers => _equippableData.StatModifiers;
        /// <summary>
        /// Because this is false, StorageSceneManager.Remove removes this exact item instead of
        /// pooling amounts across storages.
        /// </summary>
        public override bool IsStackable => false;

        public GameObject GetPrefab(Gender p_gender, bool p_forPlayer) => _equippableData.GetPrefab(p_gender, p_forPlayer);
    }

    /// <summary>Common part of tools and cloths: durability and its own copy of the statistic modifiers.</summary>
    public abstract class DurableEquippableItem : Item, IEquippableItem, IDurableItem
    {
        private readonly DurableItemData _durableData;
        private ushort _maxDurability;
        private float _durability;

        public Item Item => this;
        public string InstanceName => Name;
        public EquippableItemData EquippableData => _durableData.EquippableData;
        public StatModifiersReference[] StatModifiers { get; private set; }
        public DurabilityType DurabilityType => _durableData.DurabilityType;
        public ushort MaxDurability => _maxDurability;
        public float Durability => _durability;

        /// <summary>
        /// p_data is dereferenced at once, so it must not be null.
        /// </summary>
        protected DurableEquippableItem(UlongID p_id, Guid p_guid, DurableItemData p_data) : base(p_id, p_guid, p_data)
        {
            _durableData = p_data;
            _maxDurability = p_data.MaxDurability;
            _durability = p_data.MaxDurability;
            StatModifiers = ItemsUtils.CopyStatModifiers(p_data.StatModifiers);
        }

        public void SetMaxDurability(ushort p_value)
        {
            _maxDurability = p_value;
            // Lowering the maximum also lowers the current value, but raising it does not: at
            // durability 80, a new maximum of 60 gives 60, and a new maximum of 120 keeps 80.
            _durability = Mathf.Min(_durability, _maxDurability);
        }

        public void SetDurability(float p_value)
        {
            // Clamped to the current maximum: with a maximum of 100, setting 130 gives 100 and
            // setting -5 gives 0.
            _durability = Mathf.Clamp(p_value, 0f, _maxDurability);
        }

        public void RepairDurability(int p_amount)
        {
            // A negative amount wears the item down. The clamp in SetDurability applies either
            // way: 95 repaired by 10 gives 100, not 105.
            SetDurability(_durability + p_amount);
        }

        public void AddStatisticModifierValue(UintID p_statisticID, StatisticModifier p_modifier)
        {
            // The property is reassigned with the helper's result, so OnSave later writes whatever
            // modifiers it returns.
            StatModifiers = ItemsUtils.AddStatisticModifier(StatModifiers, p_statisticID, p_modifier);
        }

        // The durability and statistic modifiers that crafting and sharpening set.
        protected override void OnSave(ISaveRegisterController p_register)
        {
            // Slots 0 to 4 belong to this class; ToolItem continues at 5, so a subclass must not
            // reuse these numbers.
            p_register.SetValue(0, _maxDurability);
            p_register.SetValue(1, _durability);
            // Modifiers are stored as three index-aligned arrays: two statistics with 2 and 1
            // modifiers give IDs [a, b], values [[v1, v2], [v3]] and flags [[p1, p2], [p3]].
            p_register.SetValue(2, StatModifiers.Select(x => x.StatID.Value).ToArray());
            p_register.SetValue(3, StatModifiers.Select(x => x.Modifiers.Select(m => m.Value).ToArray()).ToArray());
            p_register.SetValue(4, StatModifiers.Select(x => x.Modifiers.Select(m => m.IsPercent).ToArray()).ToArray());
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            // Each slot is read back with the same type it was written with: ushort, float,
            // uint[], float[][], bool[][].
            _maxDurability = p_register.GetValue<ushort>(0);
            _durability = p_register.GetValue<float>(1);
            var statIDs = p_register.GetValue<uint[]>(2);
            var values = p_register.GetValue<float[][]>(3);
            var isPercent = p_register.GetValue<bool[][]>(4);
            // Rebuilds each reference by pairing the i-th ID with values[i], and each value j with
            // isPercent[i][j]; this requires the arrays to have the shape they were saved with.
            StatModifiers = statIDs.Select((x, i) => new StatModifiersReference(x, values[i].Select((v, j) => new StatisticModifier(v, isPercent[i][j])))).ToArray();
        }
    }

    [Serializable]
    public class ToolData : DurableItemData
    {
        /// <summary>
        /// Sharpen reads the sum of this statistic's modifier values and adds a modifier to it.
        /// </summary>
        [SerializeField, Tooltip("The statistic that sharpening raises (e.g. attack).")]
        private UintID _sharpenStatID = new UintID(0x3001A);

        public UintID SharpenStatID => _sharpenStatID;
    }

    [CreateAssetMenu(menuName = "Schemes/Items/Tool Item Scheme")]
    public class ToolSchemeSO : ItemSchemeSO
    {
        /// <summary>
        /// Every ToolItem this scheme creates is handed this same ToolData object.
        /// </summary>
        [SerializeField] private ToolData _toolData = new ToolData();

        public override ItemData Data => _toolData;
        public ToolData ToolData => _toolData;
        public StatModifiersReference[] StatModifiers => _toolData.StatModifiers;

        protected override Item CreateItem(UlongID p_id, Guid p_guid) => new ToolItem(p_id, p_guid, _toolData);
    }

    public class ToolItem : DurableEquippableItem
    {
        private readonly ToolData _toolData;
        /// <summary>
        /// Sharpen sets both counters to p_usages; IsSharpened and SharpenedPercentage read them.
        /// </summary>
        private int _sharpenUses;
        private int _sharpenUsesLeft;

        public bool IsSharpened => _sharpenUsesLeft > 0;
        /// <summary>
        /// Example: 10 uses with 4 left gives 40. With no uses, the result is 0 rather than a
        /// division by zero.
        /// </summary>
        public float SharpenedPercentage => _sharpenUses > 0 ? 100f * _sharpenUsesLeft / _sharpenUses : 0f;

        public ToolItem(UlongID p_id, Guid p_guid, ToolData p_data) : base(p_id, p_guid, p_data)
        {
            _toolData = p_data;
        }

        /// <summary>
        /// For p_usages uses: max durability +p_durabilityBonus %, the sharpened statistic +p_damageBonus % (added as
        /// its value, as the grindstone panel sums the statistic's modifier values). A sharpened tool only gets its
        /// uses back: no second bonus, as the grindstone panel's summary shows (+0).
        /// </summary>
        public void Sharpen(int p_usages, int p_durabilityBonus, int p_damageBonus)
        {
            // Captured before the counters are overwritten, because IsSharpened reads
            // _sharpenUsesLeft, which the next lines reset.
            bool wasSharpened = IsSharpened;
            _sharpenUses = p_usages;
            _sharpenUsesLeft = p_usages;
            if (wasSharpened)
            {
                return;
            }

            // A bonus of 20 gives a factor of 1.2. The maximum is set first so the durability
            // clamp uses the raised maximum: maximum 100 becomes 120 (floored) and durability 100
            // becomes 120. In the reverse order, durability would be clamped to 100.
            float durabilityFactor = (100f + p_durabilityBonus) / 100f;
            SetMaxDurability((ushort)Mathf.FloorToInt(MaxDurability * durabilityFactor));
            SetDurability(Durability * durabilityFactor);

            // Sums the values of every modifier under every reference whose ID matches the
            // sharpened statistic; the sum is 0 if there are none.
            float statValue = 0f;
            foreach (var reference in StatModifiers)
            {
                if (reference.StatID == _toolData.SharpenStatID)
                {
                    foreach (var modifier in reference.Modifiers)
                    {
                        statValue += modifier.Value;
                    }
                }
            }

            // Added as a flat (not percent) modifier of sum × bonus / 100: a sum of 12 with
            // p_damageBonus 25 adds 3. A statistic with no modifiers gets a modifier of 0.
            AddStatisticModifierValue(_toolData.SharpenStatID, new StatisticModifier(statValue * p_damageBonus / 100f, false));
        }

        protected override void OnSave(ISaveRegisterController p_register)
        {
            // The base call writes slots 0 to 4 before the sharpening counters, matching the read
            // order in OnLoad.
            base.OnSave(p_register);
            p_register.SetValue(5, _sharpenUses);
            p_register.SetValue(6, _sharpenUsesLeft);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            base.OnLoad(p_register);
            _sharpenUses = p_register.GetValue<int>(5);
            _sharpenUsesLeft = p_register.GetValue<int>(6);
        }
    }

    [Serializable]
    public class ClothData : DurableItemData
    {
    }

    [CreateAssetMenu(menuName = "Schemes/Items/Cloth Item Scheme")]
    public class ClothSchemeSO : ItemSchemeSO
    {
        [SerializeField] private ClothData _clothData = new ClothData();

        public override ItemData Data => _clothData;

        protected override Item CreateItem(UlongID p_id, Guid p_guid) => new ClothItem(p_id, p_guid, _clothData);
    }

    public class ClothItem : DurableEquippableItem
    {
        public ClothItem(UlongID p_id, Guid p_guid, ClothData p_data) : base(p_id, p_guid, p_data)
        {
        }
    }
}
