/*
 * Declares what an equippable item exposes and the authored data behind it: the model to spawn for
 * a given wearer and the statistic modifiers it grants. EquipmentSlot holds one hand's state,
 * namely the equipped stack and the spawned model under a fixed bone, which the equipment managers
 * set and clear.
 */
using System;
using ElleLia.VF.Items.Data;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.VF.Items.Inventory.Equipment.Data
{
    public interface IEquippableItem
    {
        Item Item { get; }
        string InstanceName { get; }
        EquippableItemData EquippableData { get; }
        StatModifiersReference[] StatModifiers { get; }
    }

    /// <summary>The models of an equippable item and the statistics it gives when equipped.</summary>
    [Serializable]
    public class EquippableItemData
    {
        [SerializeField] private GameObject _prefab;
        [SerializeField, Tooltip("Optional; the female variant.")] private GameObject _femalePrefab;
        [SerializeField, Tooltip("Optional; the variant held by the player.")] private GameObject _playerPrefab;
        [SerializeField] private StatModifiersReference[] _statModifiers = new StatModifiersReference[0];

        public StatModifiersReference[] StatModifiers => _statModifiers;

        public GameObject GetPrefab() => _prefab;

        public GameObject GetPrefab(Gender p_gender, bool p_forPlayer)
        {
            // The player model takes priority over gender. A female player gets _playerPrefab if
            // it is set, otherwise _femalePrefab, otherwise _prefab, which itself may be null.
            if (p_forPlayer && _playerPrefab != null)
            {
                return _playerPrefab;
            }

            return p_gender == Gender.Female && _femalePrefab != null ? _femalePrefab : _prefab;
        }
    }

    /// <summary>Where on a character an item is attached.</summary>
    [CreateAssetMenu(menuName = "Definitions/Items/Equipment Bone Definition")]
    public class EquipmentBoneDefinitionSO : ScriptableObject
    {
    }

    /// <summary>A hand: the equipped stack and its model.</summary>
    public class EquipmentSlot
    {
        /// <summary>
        /// HasItem tests only this stack, so a slot can hold an item while GO is null, for example
        /// when the item has no model.
        /// </summary>
        public ItemStack ItemStack { get; internal set; }
        public GameObject GO { get; internal set; }
        public Transform Bone { get; }
        public bool HasItem => ItemStack != null;

        public EquipmentSlot(Transform p_bone)
        {
            Bone = p_bone;
        }
    }
}
