/*
 * Serializable item data for materials that adds a bone definition and equippable data. Its prefab
 * lookup by gender and player flag is passed straight on to the equippable data.
 */
using System;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Statistics.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Logic;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class MaterialData : ItemData, IPrefabItemData
    {
        [SerializeField]
        private EquipmentBoneDefinitionSO _boneDefinition;
        [SerializeField]
        private EquippableItemData _equippableData;
        
        public EquippableItemData EquippableData => _equippableData;

        public GameObject GetPrefab(Gender p_gender, bool p_forPlayer)
        {
            return EquippableData.GetPrefab(p_gender, p_forPlayer);
        }
    }
}
