/*
 * Asset-menu definition for a cooking crafting stage, listing the recipes it offers (an empty
 * array by default, not null) and the icon sprite used for cooking.
 */
using System;
using ElleLia.VF.Production.Cooking.Logic;
using ElleLia.VF.Settlement.Data;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Data
{
    [CreateAssetMenu(menuName = "Definitions/Production/Cooking/Crafting Stage Definition")]
    public class CookingStageDefinition : WorkStationStageConfigSO
    {
        [OdinSerialize] private CookingRecipeSO[] _recipes = Array.Empty<CookingRecipeSO>();
        public CookingRecipeSO[] Recipes => _recipes;
        
        [SerializeField] private Sprite _cookingIcon;
        public Sprite CookingIcon => _cookingIcon;
    }
}
