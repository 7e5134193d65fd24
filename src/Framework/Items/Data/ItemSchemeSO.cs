/*
 * Item kinds are defined here and their instances are built from them. ItemData holds the
 * serialized data of one kind and works out its value from the base value and modifiers.
 * ItemSchemeSO wraps that data: it builds each instance's UlongID from its own element ID and an
 * instance number, and picks the instance's guid. ItemsDatabaseSO finds a scheme by ID and hands
 * the instance number and guid on to it. Categories and category groups are plain definitions that
 * other code checks items against.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Items.Data
{
    [Serializable]
    public class ItemData
    {
        [SerializeField] private string _name;
        [SerializeField] private LocalizedString _localizedName = new LocalizedString();
        [SerializeField] private string _description;
        [SerializeField] private LocalizedString _localizedDescription = new LocalizedString();
        [SerializeField] private Sprite _icon;
        [SerializeField] private float _weight;
        [SerializeField] private int _baseValue;
        [SerializeField] private ItemCategorySO _category;
        [SerializeField] private bool _isStackable = true;
        [SerializeField] private ItemValueModifierSO[] _valueModifiers = new ItemValueModifierSO[0];

        public string Name => _name;
        public LocalizedString LocalizedName => _localizedName;
        public string Description => _description;
        public LocalizedString LocalizedDescription => _localizedDescription;
        public Sprite Icon => _icon;
        public float Weight => _weight;
        public int BaseValue => _baseValue;
        public ItemCategorySO Category => _category;
        public virtual bool IsStackable => _isStackable;
        public ItemValueModifierSO[] ValueModifiers => _valueModifiers;

        /// <summary>The base value times the factor p_getFactor gets from each valid modifier.</summary>
        internal int GetValue(Func<ItemValueModifierSO, float> p_getFactor)
        {
            // The value is kept as a float while every factor is applied and is rounded only once
            // at the end, e.g. base 10 with factors 1.5 and 1.2 gives 18.0, so 18.
            float value = BaseValue;
            foreach (var modifier in ValueModifiers)
            {
                // Null or invalid modifiers are skipped, so with none left the result is just the
                // base value.
                if (modifier != null && modifier.IsValid)
                {
                    value *= p_getFactor(modifier);
                }
            }

            return Mathf.RoundToInt(value);
        }
    }

    /// <summary>The definition of an item kind; creates its instances.</summary>
    public abstract class ItemSchemeSO : DatabaseElementSO
    {
        public abstract ItemData Data { get; }

        public string HexID => ElementID.ToHex();

        /// <summary>
        /// Creates an instance. Its ID is the scheme's (Uint2 = p_instanceNumber, 0 unless a save gave one: the game
        /// compares tools to the scheme's ID, e.g. the pliers 0x6003200000000); instances differ by their guid.
        /// An empty guid is a new one if p_generateGuid.
        /// </summary>
        public Item CreateEntityInstance(ISceneContainer p_scene, uint p_instanceNumber = 0, string p_guid = "", bool p_generateGuid = false)
        {
            // An explicit guid string wins and is parsed, so a malformed one throws; otherwise a
            // new guid is made only if asked for, else Guid.Empty.
            Guid guid = !string.IsNullOrEmpty(p_guid) ? Guid.Parse(p_guid) : p_generateGuid ? Guid.NewGuid() : Guid.Empty;
            // Stackable kinds always get instance number 0, so all their instances share one ID;
            // non-stackable kinds keep p_instanceNumber as Uint2.
            return CreateItem(new UlongID(ElementID.Value, Data.IsStackable ? 0u : p_instanceNumber), guid);
        }

        /// <summary>Water schemes are the buffer schemes (a waterskin holding water).</summary>
        public bool IsWaterScheme() => this is BufferSchemeSO;

        /// <summary>
        /// Each modifier is asked through its scheme overload of GetModifier, not the Item
        /// overload.
        /// </summary>
        public int GetValue() => Data.GetValue(x => x.GetModifier(this));

        protected abstract Item CreateItem(UlongID p_id, Guid p_guid);
    }

    /// <summary>A factor applied to the base value of an item (see ItemSchemeSO.GetValue and Item.GetValue).</summary>
    public abstract class ItemValueModifierSO : ScriptableObject
    {
        public abstract bool IsValid { get; }

        public abstract float GetModifier(Item p_item);

        public abstract float GetModifier(ItemSchemeSO p_scheme);
    }

    [CreateAssetMenu(menuName = "Definitions/Items/Item Category")]
    public class ItemCategorySO : DatabaseElementSO
    {
        [SerializeField] private string _localizedName;
        [SerializeField] private ElleLia.Core.Animator.Data.AnimationSetSO _itemAnimationSet;

        public string LocalizedName => _localizedName;
        public ElleLia.Core.Animator.Data.AnimationSetSO ItemAnimationSet => _itemAnimationSet;
    }

    [CreateAssetMenu(menuName = "Definitions/Items/Item Categories Group")]
    public class ItemCategoriesGroupSO : ScriptableObject
    {
        [SerializeField] private ItemCategorySO[] _categories = new ItemCategorySO[0];

        /// <summary>
        /// A null category is never in the group; any other is matched against the array with
        /// Array.IndexOf.
        /// </summary>
        public bool CheckCategory(ItemCategorySO p_category) => p_category != null && Array.IndexOf(_categories, p_category) >= 0;
    }

    [CreateAssetMenu(menuName = "Databases/Items Database")]
    public class ItemsDatabaseSO : DatabaseSO<ItemSchemeSO>
    {
        public Item CreateEntityInstance(ISceneContainer p_scene, UintID p_schemeID)
        {
            // The result has instance number 0 and a freshly generated guid, or is null when no
            // scheme has that ID.
            return GetElementByID(p_schemeID)?.CreateEntityInstance(p_scene, 0, "", true);
        }

        public Item CreateEntityInstance(ISceneContainer p_scene, UlongID p_id, string p_guid = "")
        {
            // The instance number comes from the ID's Uint2 and no guid is generated, so an empty
            // p_guid gives Guid.Empty.
            return GetElementByID(p_id.GetUintID())?.CreateEntityInstance(p_scene, p_id.Uint2, p_guid);
        }
    }
}

