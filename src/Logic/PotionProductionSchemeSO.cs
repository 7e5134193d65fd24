using System;
using System.Linq;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Data;
using ElleLia.VF.Settlement.Data;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.VF.Production.Logic
{
    [CreateAssetMenu(menuName = "Schemes/Production/Herbalism/Potion Scheme", fileName = "_Potion_Scheme")]
    public class PotionProductionSchemeSO : WorkStationItemSchemeSO
    {
        [OdinSerialize] private PotionIngredient[,] _potionIngredients = new PotionIngredient[3, 5];

        public PotionIngredient[,] Ingredients => _potionIngredients;

        protected override bool HideBaseMaterialsConfigInspector => true;

        public override int GetMaterialsValue()
        {
            var totalValue = 0;
            
            for (int columnIndex = 0; columnIndex < _potionIngredients.GetLength(0); columnIndex++)
            {
                if (AnyIngredientInColumn(columnIndex))
                {
                    var ingredientsValue = -1;
                    for (int rowIndex = 0; rowIndex < _potionIngredients.GetLength(1); rowIndex++)
                    {
                        if (_potionIngredients[columnIndex, rowIndex] != null &&
                            _potionIngredients[columnIndex, rowIndex].Item != null)
                        {
                            var ingValue = _potionIngredients[columnIndex, rowIndex].Item.GetValue() *
                                           _potionIngredients[columnIndex, rowIndex].Amount;

                            if (_potionIngredients[columnIndex, rowIndex].Item.IsWaterScheme())
                            {
                                var water = _potionIngredients[columnIndex, rowIndex].Item as BufferSchemeSO;
                                if (water == null)
                                {
                                    Debug.LogError("Water item is not a buffer type! " +
                                                   _potionIngredients[columnIndex, rowIndex].Item.name);
                                    continue;
                                }

                                if (water.BufferData.Durability.HasValue)
                                {
                                    ingValue = Mathf.RoundToInt(ingValue / (float)water.BufferData.Durability.Value);
                                }
                            }

                            ingredientsValue = Math.Max(ingredientsValue, ingValue);
                        }
                    }

                    totalValue += Math.Max(ingredientsValue, 0);
                }
            }

            return Amount == 0 ? 0 : totalValue;
        }

        private bool AnyIngredientInColumn(int p_index)
        {
            for (int x = 0; x < Ingredients.GetLength(1); x++)
            {
                if (Ingredients[p_index, x] != null && Ingredients[p_index, x].Item != null)
                {
                    return true;
                }
            }

            return false;
        }
        
#if UNITY_EDITOR
        private PotionIngredient Editor_DrawIngredient(Rect p_rect, PotionIngredient p_value)
        {

            return null;
        }
#endif
    }
}
