/*
 * Serializable settings for one grindstone stage: a tool group transform, durability and damage
 * bonuses, a bonus usage quantity and the item categories it allows.
 */
using ElleLia.VF.Items.Data;
using System;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class GrindstoneStageData
    {
        [SerializeField] private Transform _toolGroup;
        [SerializeField, Min(0)] private int _durabilityBonus;
        [SerializeField, Min(0)] private int _damageBonus;
        /// <summary>
        /// Min(1) stops the inspector from setting this below one, while both bonuses may be zero.
        /// </summary>
        [SerializeField, Min(1)] private int _bonusUsageQuantity;
        [SerializeField] private ItemCategorySO[] _allowedCategories;

        public Transform ToolGroup => _toolGroup;
        public int DurabilityBonus => _durabilityBonus;
        public int DamageBonus => _damageBonus;
        public int BonusUsageQuantity => _bonusUsageQuantity;
        public ItemCategorySO[] AllowedCategories => _allowedCategories;
    }
}
