/*
 * Computes an item value multiplier from what its ingredients are worth relative to the item's own
 * base value. A product ID is matched against five sources in a fixed order: anvil schemes,
 * tanner's cauldron recipes, cooking stage recipes, cooking process recipes, then the workstation
 * database. The first source with a match decides the result, and later ones are not consulted.
 * Each per-source overload takes the base value from the first matched entry, reduces ingredient
 * values according to _type and returns (ceil(ingredients × _productValueModifier) + base) / base.
 * Missing configuration or no match returns 1, which leaves the value unchanged.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Utility;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Settlement.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Definitions/Items/Value Calculation Modifiers/Product Materials Modifier")]
    public class ProductMaterialsValueModifier : ItemValueModifierSO
    {
        /// <summary>
        /// Scales the ingredient value before the product's base value is added, and the inspector
        /// limits it to 0–3. With the default 1.25, ingredients worth 8 contribute ceil(10) = 10.
        /// </summary>
        [SerializeField, Range(0f, 3f)] private float _productValueModifier = 1.25f;
        /// <summary>
        /// Selects how several matching recipes for one product are reduced to a single ingredient
        /// value; see ModificationType.
        /// </summary>
        [SerializeField] private ModificationType _type;
        [Space, SerializeField] private WorkStationItemSchemeSO _testScheme;
        [Space, SerializeField] private WorkStationItemsDatabaseSO _workstationDatabase;
        /// <summary>
        /// Anvil schemes are searched first. If this array is missing or empty, both public
        /// overloads return 1 before any other source is tried.
        /// </summary>
        [SerializeField] private AnvilItemSchemeSO[] _anvilSchemes;
        [SerializeField] private CookingProcessStageDefinition[] _cookingProcessDefinitions;
        [SerializeField] private CookingStageDefinition[] _cookingDefinitions;
        [SerializeField] private TannersCauldronConfigSO[] _tannerCauldronConfigs;

        /// <summary>
        /// Definitions found with no recipes are remembered here. Their error is then logged once,
        /// and they are skipped on later calls for as long as this asset instance lives.
        /// </summary>
        private HashSet<CookingProcessStageDefinition> _definitionsWithEmptyLists = new();
        private HashSet<CookingStageDefinition> _stageDefinitionsWithEmptyLists = new();

        public override bool IsValid => true;

        /// <summary>
        /// Wraps the first part of the item's ID as a UintID so it can be compared with the product
        /// ElementIDs in each source.
        /// </summary>
        public override float GetModifier(Item p_item)
        {
            // The workstation database and the anvil schemes are both required, even when the item
            // would match another source.
            if (_workstationDatabase == null)
            {
                Debug.LogError("WorkStation Items Database is null!");
                return 1.0f;
            }

            if (_anvilSchemes == null || _anvilSchemes.Length <= 0)
            {
                Debug.LogError("Anvil schemes are null or empty!");
                return 1.0f;
            }

            // Anvil output is checked first, so a product that is also made in a cauldron or
            // kitchen is valued by its anvil scheme alone.
            var anvilScheme = GetAnvilScheme(new UintID(p_item.ID.Uint1));

            if (anvilScheme != null)
            {
                return GetModifier(anvilScheme);
            }

            var recipes = GetTanningCauldronRecipes(new UintID(p_item.ID.Uint1));

            if (recipes != null && recipes.Length > 0)
            {
                return GetModifier(recipes);
            }

            var craftingRecipes = GetCookingCraftingStageDefinition(new UintID(p_item.ID.Uint1));

            if (craftingRecipes != null && craftingRecipes.Length > 0)
            {
                return GetModifier(craftingRecipes);
            }

            var processRecipes = GetCookingProcessStageDefinition(new UintID(p_item.ID.Uint1));

            if (processRecipes != null && processRecipes.Length > 0)
            {
                return GetModifier(processRecipes);
            }

            // The workstation database is the last resort, and it is queried with the item itself
            // rather than the extracted ID.
            var schemes = _workstationDatabase.GetSchemesForProduct(p_item);

            if (schemes != null && schemes.Length > 0)
            {
                return GetModifier(schemes);
            }

            // No source produces this item, so its value is left unchanged.
            return 1f;
        }

        /// <summary>
        /// Runs the same lookup chain as the item overload, keyed on the scheme's ElementID. Only
        /// the final database query receives the scheme itself.
        /// </summary>
        public override float GetModifier(ItemSchemeSO p_scheme)
        {
            if (_workstationDatabase == null)
            {
                Debug.LogError("WorkStation Items Database is null!");
                return 1.0f;
            }

            if (_anvilSchemes == null || _anvilSchemes.Length <= 0)
            {
                Debug.LogError("Anvil schemes are null or empty!");
                return 1.0f;
            }

            var anvilScheme = GetAnvilScheme(p_scheme.ElementID);

            if (anvilScheme != null)
            {
                return GetModifier(anvilScheme);
            }

            var recipes = GetTanningCauldronRecipes(p_scheme.ElementID);

            if (recipes != null && recipes.Length > 0)
            {
                return GetModifier(recipes);
            }

            var craftingRecipes = GetCookingCraftingStageDefinition(p_scheme.ElementID);

            if (craftingRecipes != null && craftingRecipes.Length > 0)
            {
                return GetModifier(craftingRecipes);
            }

            var processRecipes = GetCookingProcessStageDefinition(p_scheme.ElementID);

            if (processRecipes != null && processRecipes.Length > 0)
            {
                return GetModifier(processRecipes);
            }

            var schemes = _workstationDatabase.GetSchemesForProduct(p_scheme);

            if (schemes != null && schemes.Length > 0)
            {
                return GetModifier(schemes);
            }

            return 1f;
        }

        /// <summary>
        /// Workstation schemes are valued by GetMaterialsValuePerOneProduct, so a scheme that
        /// yields several products spreads its ingredient cost across them.
        /// </summary>
        private float GetModifier(WorkStationItemSchemeSO[] p_productionSchemes)
        {
            if (p_productionSchemes == null || p_productionSchemes.Length <= 0 || p_productionSchemes[0].Product == null)
            {
                return 1f;
            }

            // The base value comes from the first scheme's product only; the other schemes
            // contribute just their ingredient values.
            int baseItemValue = p_productionSchemes[0].Product.Data.BaseValue;

            // A zero base value is replaced by 1 for the division only. The addition still adds 0,
            // so the result is the scaled ingredient value itself: ingredients worth 12 at 1.25
            // give 15.
            float baseValue = baseItemValue == 0 ? 1 : baseItemValue;

            switch (_type)
            {
                case ModificationType.Average:
                    // Example: ingredient values 10 and 14 average 12; times 1.25 is 15; plus base
                    // 20 is 35; and 35 / 20 = 1.75. The ceiling is taken before the integer base
                    // is added, so the numerator is a whole number.
                    return (Mathf.CeilToInt((float)p_productionSchemes.Average(x => x.GetMaterialsValuePerOneProduct()) * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Median:
                    // The median comes from a helper that returns a nullable double. When it has
                    // no value, the method logs an error and returns 1.
                    double? median = p_productionSchemes.Median<WorkStationItemSchemeSO, int>(x => x.GetMaterialsValuePerOneProduct());

                    if (!median.HasValue)
                    {
                        Debug.LogError("Median is null");
                        return 1f;
                    }

                    return (Mathf.CeilToInt((float)median.Value * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Max:
                    // Sorting ascending and taking the last element gives the highest ingredient
                    // value; from 10, 14 and 9 it takes 14.
                    var orderedArr = p_productionSchemes.OrderBy(x => x.GetMaterialsValuePerOneProduct()).ToArray();

                    return (Mathf.CeilToInt(orderedArr[orderedArr.Length - 1].GetMaterialsValuePerOneProduct() * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Min:
                    // Sorting descending and taking the last element gives the lowest ingredient
                    // value; from 10, 14 and 9 it takes 9.
                    var descendingOrderedArr = p_productionSchemes.OrderByDescending(x => x.GetMaterialsValuePerOneProduct()).ToArray();

                    return (Mathf.CeilToInt(descendingOrderedArr[descendingOrderedArr.Length - 1].GetMaterialsValuePerOneProduct() * _productValueModifier) + baseItemValue) / baseValue;

                default:
                    return 1f;
            }
        }

        /// <summary>
        /// Returns the first anvil scheme whose output item's ElementID equals the given ID, or
        /// null if none does. Schemes without an output are skipped.
        /// </summary>
        private AnvilItemSchemeSO GetAnvilScheme(UintID p_schemeID)
        {
            for (int i = 0; i < _anvilSchemes.Length; i++)
            {
                if (_anvilSchemes[i].Output != null && _anvilSchemes[i].Output.ItemReference.ItemScheme.ElementID == p_schemeID)
                {
                    return _anvilSchemes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// An anvil scheme consumes a single bar, so there is nothing to aggregate and _type plays
        /// no part.
        /// </summary>
        private float GetModifier(AnvilItemSchemeSO p_scheme)
        {
            if (p_scheme.BarScheme == null)
            {
                Debug.LogError($"Bar Scheme is null in anvil scheme: {p_scheme}");
                return 1f;
            }

            int baseItemValue = p_scheme.Output.ItemReference.ItemScheme.Data.BaseValue;

            float baseValue = baseItemValue == 0 ? 1 : baseItemValue;

            // The bar's value is divided by the output amount in floating point before scaling.
            // Example: a bar worth 30 that makes 2 items gives 15; times 1.25 is 18.75, ceiling
            // 19; plus base 40 is 59; and 59 / 40 = 1.475.
            return (Mathf.CeilToInt(((float)p_scheme.BarScheme.GetValue() / p_scheme.Output.ItemReference.GetAmount()) * _productValueModifier) + baseItemValue) / baseValue;
        }

        /// <summary>
        /// Collects every recipe in the process stage definitions whose product ElementID equals
        /// the ID. An unset or empty definitions array returns an empty array, which the caller
        /// treats as no match.
        /// </summary>
        private CookingRecipeSO[] GetCookingProcessStageDefinition(UintID p_schemeId)
        {
            var recipes = new List<CookingRecipeSO>();

            if (_cookingProcessDefinitions == null || _cookingProcessDefinitions.Length <= 0)
            {
                return recipes.ToArray();
            }

            for (int i = 0; i < _cookingProcessDefinitions.Length; i++)
            {
                if (_definitionsWithEmptyLists.Contains(_cookingProcessDefinitions[i]))
                {
                    continue;
                }

                // The definition is added to the set before moving on, so later calls skip it
                // without logging again.
                if (_cookingProcessDefinitions[i].Recipes == null || _cookingProcessDefinitions[i].Recipes.Length <= 0)
                {
                    Debug.LogError($"Empty recipes list in: {_cookingProcessDefinitions[i].name}");
                    _definitionsWithEmptyLists.Add(_cookingProcessDefinitions[i]);
                    continue;
                }

                for (int j = 0; j < _cookingProcessDefinitions[i].Recipes.Length; j++)
                {
                    // Null recipes and recipes without a product are skipped silently, unlike
                    // empty definitions.
                    if (_cookingProcessDefinitions[i].Recipes[j] == null ||
                        _cookingProcessDefinitions[i].Recipes[j].Product == null)
                    {
                        continue;
                    }

                    if (_cookingProcessDefinitions[i].Recipes[j].Product.ElementID == p_schemeId)
                    {
                        recipes.Add(_cookingProcessDefinitions[i].Recipes[j]);
                    }
                }
            }

            return recipes.ToArray();
        }

        /// <summary>
        /// Mirrors the process stage lookup for cooking stage definitions, with its own set of
        /// definitions already reported as empty. Its results are checked before the process
        /// recipes.
        /// </summary>
        private CookingRecipeSO[] GetCookingCraftingStageDefinition(UintID p_schemeId)
        {
            var recipes = new List<CookingRecipeSO>();

            if (_cookingDefinitions == null || _cookingDefinitions.Length <= 0)
            {
                return recipes.ToArray();
            }

            for (int i = 0; i < _cookingDefinitions.Length; i++)
            {
                if (_stageDefinitionsWithEmptyLists.Contains(_cookingDefinitions[i]))
                {
                    continue;
                }

                if (_cookingDefinitions[i].Recipes == null || _cookingDefinitions[i].Recipes.Length <= 0)
                {
                    Debug.LogError($"Empty recipes list in: {_cookingDefinitions[i].name}");
                    _stageDefinitionsWithEmptyLists.Add(_cookingDefinitions[i]);
                    continue;
                }

                for (int j = 0; j < _cookingDefinitions[i].Recipes.Length; j++)
                {
                    if (_cookingDefinitions[i].Recipes[j] == null ||
                        _cookingDefinitions[i].Recipes[j].Product == null)
                    {
                        continue;
                    }

                    if (_cookingDefinitions[i].Recipes[j].Product.ElementID == p_schemeId)
                    {
                        recipes.Add(_cookingDefinitions[i].Recipes[j]);
                    }
                }
            }

            return recipes.ToArray();
        }

        /// <summary>
        /// Uses the same formula and aggregation as the workstation overload, applied to each
        /// cooking recipe's per-product ingredient value.
        /// </summary>
        private float GetModifier(CookingRecipeSO[] p_craftingRecipes)
        {
            if (p_craftingRecipes == null || p_craftingRecipes.Length <= 0 || p_craftingRecipes[0].Product == null)
            {
                return 1f;
            }

            int baseItemValue = p_craftingRecipes[0].Product.Data.BaseValue;

            float baseValue = baseItemValue == 0 ? 1 : baseItemValue;

            switch (_type)
            {
                case ModificationType.Average:
                    return (Mathf.CeilToInt((float)p_craftingRecipes.Average(x => x.GetMaterialsValuePerOneProduct()) * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Median:
                    double? median = p_craftingRecipes.Median<CookingRecipeSO, int>(x => x.GetMaterialsValuePerOneProduct());

                    if (!median.HasValue)
                    {
                        Debug.LogError("Median is null");
                        return 1f;
                    }

                    return (Mathf.CeilToInt((float)median.Value * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Max:
                    var orderedArr = p_craftingRecipes.OrderBy(x => x.GetMaterialsValuePerOneProduct()).ToArray();

                    return (Mathf.CeilToInt(orderedArr[orderedArr.Length - 1].GetMaterialsValuePerOneProduct() * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Min:
                    var descendingOrderedArr = p_craftingRecipes.OrderByDescending(x => x.GetMaterialsValuePerOneProduct()).ToArray();

                    return (Mathf.CeilToInt(descendingOrderedArr[descendingOrderedArr.Length - 1].GetMaterialsValuePerOneProduct() * _productValueModifier) + baseItemValue) / baseValue;

                default:
                    return 1f;
            }
        }

        /// <summary>
        /// Gathers the cauldron recipes whose product matches the ID. Null recipes are logged and
        /// skipped on every call, because no set remembers them.
        /// </summary>
        private TannersCauldronRecipe[] GetTanningCauldronRecipes(UintID p_schemeID)
        {
            var recipes = new List<TannersCauldronRecipe>();

            for (int i = 0; i < _tannerCauldronConfigs.Length; i++)
            {
                for (int j = 0; j < _tannerCauldronConfigs[i].Recipes.Length; j++)
                {
                    if (_tannerCauldronConfigs[i].Recipes[j] == null)
                    {
                        Debug.LogError($"Tanning Cauldron Recipe is null in: {_tannerCauldronConfigs[i]} at index {j}");
                        continue;
                    }

                    if (_tannerCauldronConfigs[i].Recipes[j].Product != null && _tannerCauldronConfigs[i].Recipes[j].Product.ElementID == p_schemeID)
                    {
                        recipes.Add(_tannerCauldronConfigs[i].Recipes[j]);
                    }
                }
            }

            return recipes.ToArray();
        }

        /// <summary>
        /// Cauldron recipes are valued by their single Resource's value rather than a per-product
        /// ingredient total. The formula and aggregation match the other overloads.
        /// </summary>
        private float GetModifier(TannersCauldronRecipe[] p_tannersRecipes)
        {
            if (p_tannersRecipes == null || p_tannersRecipes.Length <= 0 || p_tannersRecipes[0].Product == null)
            {
                return 1f;
            }

            int baseItemValue = p_tannersRecipes[0].Product.Data.BaseValue;

            float baseValue = baseItemValue == 0 ? 1 : baseItemValue;

            switch (_type)
            {
                case ModificationType.Average:
                    return (Mathf.CeilToInt((float)p_tannersRecipes.Average(x => x.Resource.GetValue()) * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Median:
                    double? median = p_tannersRecipes.Median<TannersCauldronRecipe, int>(x => x.Resource.GetValue());

                    if (!median.HasValue)
                    {
                        Debug.LogError("Median is null");
                        return 1f;
                    }

                    return (Mathf.CeilToInt((float)median.Value * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Max:
                    var orderedArr = p_tannersRecipes.OrderBy(x => x.Resource.GetValue()).ToArray();

                    return (Mathf.CeilToInt(orderedArr[orderedArr.Length - 1].Resource.GetValue() * _productValueModifier) + baseItemValue) / baseValue;

                case ModificationType.Min:
                    var descendingOrderedArr = p_tannersRecipes.OrderByDescending(x => x.Resource.GetValue()).ToArray();

                    return (Mathf.CeilToInt(descendingOrderedArr[descendingOrderedArr.Length - 1].Resource.GetValue() * _productValueModifier) + baseItemValue) / baseValue;

                default:
                    return 1f;
            }
        }

        /// <summary>
        /// How several recipes for the same item are combined: Average takes the mean, Median the
        /// middle value, Max the highest and Min the lowest ingredient value.
        /// </summary>
        public enum ModificationType
        {
            Average = 0,
            Median = 1,
            Max = 2,
            Min = 3,
        }
    }
}
