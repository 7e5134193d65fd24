/*
 * Creatable tanning rack scheme whose product is a pelt scheme and whose material value comes from
 * the items it lists as produced. Product get and set both go through the pelt field, so
 * PeltScheme and Product always return the same scheme. Both value methods sum item value times
 * amount over the produced items.
 */
using System;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Schemes/Production/Tanning Rack Item Scheme")]
    public sealed class TanningRackWorkstationItemSchemeSO : WorkStationItemSchemeSO 
    {
        [SerializeField] private ItemSchemeSO _peltScheme;
        [SerializeField] private ItemReference[] _producedItems;
        
        public ItemReference[] ProducedItems => _producedItems;

        /// <summary>
        /// Replaces the phrase with a space and trims trailing whitespace: "Wolf Pelt Tanning
        /// Blueprint" becomes "Wolf Pelt  " and then "Wolf Pelt".
        /// </summary>
        public override string ElementName => base.ElementName.Replace("Tanning Blueprint", " ").TrimEnd();
        
        public override ItemSchemeSO Product
        {
            get => _peltScheme;
            set => _peltScheme = value;
        }
        
        public ItemSchemeSO PeltScheme => _peltScheme;

        public override int GetMaterialsValue()
        {
            // A null or empty list yields zero without logging.
            if (this.ProducedItems == null || this.ProducedItems.Length <= 0)
                return 0;

            int value = 0;

            for (var i = 0; i < this.ProducedItems.Length; i++)
            {
                // Null entries or entries without a scheme are logged and skipped, so the sum
                // covers only valid entries.
                if (this.ProducedItems[i] == null || this.ProducedItems[i].ItemScheme == null)
                {
                    Debug.LogError($"Material Scheme in \"{this.ElementName}\" Workstation Item Production Scheme is null!");
                    
                    continue;
                }

                // Example: two entries worth 5 with amount 3 and 2 with amount 4 give 15 + 8 = 23.
                value += this.ProducedItems[i].ItemScheme.GetValue() * this.ProducedItems[i].GetAmount();
            }

            return value;
        }

        public override int GetMaterialsValuePerOneProduct()
        {
            if (this.ProducedItems == null || this.ProducedItems.Length <= 0)
                return 0;

            int value = 0;

            for (var i = 0; i < this.ProducedItems.Length; i++)
            {
                if (this.ProducedItems[i] == null || this.ProducedItems[i].ItemScheme == null)
                {
                    Debug.LogError($"Material Scheme in \"{this.ElementName}\" Workstation Item Production Scheme is null!");
                    
                    continue;
                }

                value += this.ProducedItems[i].ItemScheme.GetValue() * this.ProducedItems[i].GetAmount();
            }

            return value;
        }

        private void OnPeltChanged()
        {
        }
    }
}
