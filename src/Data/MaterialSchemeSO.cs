/*
 * Asset that holds one MaterialData and builds plain MaterialItem instances from it. It matches
 * the bar scheme asset except for the item type it creates, so the choice of scheme decides
 * whether an item tracks heat.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Inventory.UI;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.UI.Buttons;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Schemes/Items/Material Item Scheme")]
    public class MaterialSchemeSO : ItemSchemeSO
    {
        [SerializeField]
        private MaterialData _materialData = new MaterialData();

        public override ItemData Data => _materialData;
        
        protected override Item CreateItem(UlongID p_id, Guid p_guid)
        {
            return new MaterialItem(p_id, p_guid, _materialData);
        }
    }
}
