/*
 * Item that can be equipped, taking its equippable data and stat modifiers from the MaterialData
 * it is built with. It keeps no save state of its own, since OnSave and OnLoad are empty, which is
 * why BarItem writes its own register slots.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Logic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace ElleLia.VF.Production.Data
{
    public class MaterialItem : Item, IEquippableItem
    {
        public Item Item => this;

        public string InstanceName { get; }
        public EquippableItemData EquippableData { get; }
        public StatModifiersReference[] StatModifiers { get; }
        
        public MaterialItem(UlongID p_id, Guid p_guid, MaterialData p_data) : base(p_id, p_guid, p_data)
        {
            // Keeps the category asset name up to the first underscore; Iron_Bar gives Iron, and a
            // name with no underscore is kept whole.
            InstanceName = ItemCategory.name.Split('_')[0];
            
            EquippableData = p_data.EquippableData;
            StatModifiers = ItemsUtils.CopyStatModifiers(EquippableData.StatModifiers);
        }
        
        protected override void OnSave(ISaveRegisterController p_register)
        {
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
        }
    }
}
