/*
 * Recipe asset for cooking, holding a 4 by 6 grid of interchangeable ingredients, processing and
 * burn times, a realtime crafting duration and an optional custom burned product. Both base
 * inspector sections for production time and materials are hidden. GetMaterialsValue prices the
 * recipe from the grid: each first-index group counts as one ingredient slot, and only its most
 * valuable alternative counts.
 */
using System;
using ElleLia.VF.DateTime.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Data
{
    [CreateAssetMenu(menuName = "Schemes/Production/Cooking/Cooking Item Scheme")]
    public class CookingRecipeSO : WorkStationItemSchemeSO
    {
        [Serializable]
        public class InterchangeableIngredient
        {
            [SerializeField] private ItemSchemeSO _item;
            public ItemSchemeSO Item
            {
                get => _item;
                set => _item = value;
            }

            [SerializeField] private int _count = 1;
            public int Count
            {
                get => _count;
                set => _count = value;
            }
        }

        /// <summary>
        /// Odin serialization is used because Unity's own serializer cannot store multidimensional
        /// arrays. The first index groups alternatives, and the second lists up to six choices for
        /// that group.
        /// </summary>
        [OdinSerialize] private CookingRecipeSO.InterchangeableIngredient[,] _interchangeableIngredients = new CookingRecipeSO.InterchangeableIngredient[4, 6];
       
        [SerializeField] private float _realtimeCraftingProductionSeconds;
        [SerializeField] private TimeReference _timeToProcess;
        [SerializeField] private TimeReference _timeToBurn;

        [SerializeField] private bool _useCustomBurnedProduct;
        [SerializeField] private ItemSchemeSO burnedProduct;

        public TimeReference TimeToProcess => _timeToProcess;
        public TimeReference TimeToBurn => _timeToBurn;
        public bool UseCustomBurnedProduct => _useCustomBurnedProduct;
        public ItemSchemeSO BurnedProduct => burnedProduct;
        public float RealtimeCraftingProductionSeconds => _realtimeCraftingProductionSeconds;
        public InterchangeableIngredient[,] InterchangeableIngredients => _interchangeableIngredients;
        
        protected override bool HideBaseProductionTimeConfigInspector => true;
        protected override bool HideBaseMaterialsConfigInspector => true;

        /// <summary>
        /// Example: a group holding an item worth 10 with count 2 (20) and a water buffer worth 30
        /// with durability 4 (30/4 = 7.5, rounded to 8) contributes 20. The totals of all groups
        /// are added up.
        /// </summary>
        public override int GetMaterialsValue()
        {
            var lValue = 0;

            for (int i = 0; i < InterchangeableIngredients.GetLength(0); i++)
            {
                // Groups with no entries at all are skipped without scanning them.
                if (!AnyIngredientInColumn(i))
                {
                    continue;
                }
                
                int maxValue = -1;
                for (int j = 0; j < InterchangeableIngredients.GetLength(1); j++)
                {
                    if (InterchangeableIngredients[i, j] == null) continue;
                    if (InterchangeableIngredients[i, j].Item == null) continue;
                    var valueCand = InterchangeableIngredients[i, j].Item.GetValue() * InterchangeableIngredients[i, j].Count;

                    // For water buffer items, the value is divided by the durability, so only one
                    // use of the buffer is charged.
                    if (InterchangeableIngredients[i, j].Item.IsWaterScheme())
                    {
                        var bufferScheme = InterchangeableIngredients[i, j].Item as BufferSchemeSO;
                        if (bufferScheme == null)
                        {
                            // A water item that is not a buffer scheme is logged and left out of
                            // the group maximum.
                            Debug.LogError("Water item is not a buffer type! " + InterchangeableIngredients[i,j].Item.name);
                            continue;
                        }

                        // When no durability is set, the full value times count is kept.
                        if (bufferScheme.BufferData.Durability.HasValue)
                        {
                            // The cast to float avoids integer division before rounding.
                            valueCand = Mathf.RoundToInt(valueCand / (float) bufferScheme.BufferData.Durability.Value);
                        }
                    }
                    
                    maxValue = Math.Max(maxValue, valueCand);
                }

                // A group whose entries all lack an Item keeps -1, which is clamped here to add 0.
                lValue += Math.Max(maxValue, 0);
            }
            return lValue;
        }

        /// <summary>
        /// Returns true if any entry in the group is non-null, even if its Item is null.
        /// </summary>
        private bool AnyIngredientInColumn(int p_index)
        {
            for (int i = 0; i < InterchangeableIngredients.GetLength(1); i++)
            {
                if (InterchangeableIngredients[p_index, i] != null)
                {
                    return true;
                }
            }

            return false;
        }

        private bool _editor_noProcessingStationUseMe => false;

        private ItemSchemeSO DrawElement(Rect rect, ItemSchemeSO value)
        {
            return null;
        }
    }
}
