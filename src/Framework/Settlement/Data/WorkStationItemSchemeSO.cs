/*
 * Defines work-station recipes as assets and the database that finds them. Each recipe names a
 * product, an output amount, a production time and the materials it consumes, and it can price
 * those materials in total or per unit of output. The database returns a recipe by ID, or every
 * recipe whose product matches an item scheme or a runtime item. The last type pairs a recipe with
 * the recipes that replace it.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Data
{
    /// <summary>A recipe of a work station: the product, how many, what it takes and how long.</summary>
    [CreateAssetMenu(menuName = "Schemes/Production/Work Station Item Scheme", fileName = "_Work_Station_Item_Scheme")]
    public class WorkStationItemSchemeSO : DatabaseElementSO
    {
        [SerializeField] private ItemSchemeSO _product;
        [SerializeField] private int _amount = 1;
        [SerializeField] private float _productionTime;
        [SerializeField] private InspectorItem[] _neededMaterials = new InspectorItem[0];

        public virtual ItemSchemeSO Product
        {
            get => _product;
            set => _product = value;
        }

        /// <summary>
        /// Reads through Product, so a subclass that overrides Product changes this value too.
        /// </summary>
        public ItemSchemeSO ItemScheme => Product;
        public int Amount => _amount;
        public float ProductionTime => _productionTime;
        public InspectorItem[] NeededMaterials => _neededMaterials;

        // Only tell the inspector which base fields a subclass replaces with its own.
        protected virtual bool HideBaseMaterialsConfigInspector => false;
        protected virtual bool HideBaseProductionTimeConfigInspector => false;

        /// <summary>Value of everything one run of the recipe consumes.</summary>
        public virtual int GetMaterialsValue()
        {
            int value = 0;
            // A null entry or a missing scheme is logged and skipped, so a broken recipe
            // undervalues its materials instead of throwing. For example, 3 units worth 5 and 4
            // units worth 2 give 23.
            foreach (var material in _neededMaterials)
            {
                if (material?.ItemReference?.ItemScheme == null)
                {
                    Debug.LogError($"Material Scheme in \"{ElementName}\" Workstation Item Production Scheme is null!");
                    continue;
                }

                value += material.ItemReference.ItemScheme.GetValue() * material.ItemReference.GetAmount();
            }

            return value;
        }

        public virtual int GetMaterialsValuePerOneProduct()
        {
            // An amount of zero or less returns 0 rather than dividing by it. For example, 23
            // split over an amount of 3 gives 7.67, which rounds to 8.
            return Amount <= 0 ? 0 : Mathf.RoundToInt(GetMaterialsValue() / (float)Amount);
        }
    }

    public class WorkStationItemsDatabaseSO : DatabaseSO<WorkStationItemSchemeSO>
    {
        public WorkStationItemSchemeSO GetElementByID(UintID p_id, bool p_logIfMissing)
        {
            // Calls the base lookup and only adds the warning, so a missing ID still returns null.
            var scheme = GetElementByID(p_id);
            if (scheme == null && p_logIfMissing)
            {
                Debug.LogWarning($"{name}: no scheme with ID {p_id.ToHex()}");
            }

            return scheme;
        }

        public WorkStationItemSchemeSO[] GetSchemesForProduct(ItemSchemeSO p_product)
        {
            // A null product gives an empty array, never null; both public overloads end in the
            // ID-based search.
            return p_product == null ? new WorkStationItemSchemeSO[0] : GetSchemesForProduct(p_product.ElementID);
        }

        public WorkStationItemSchemeSO[] GetSchemesForProduct(Item p_product)
        {
            return p_product == null ? new WorkStationItemSchemeSO[0] : GetSchemesForProduct(p_product.ID.GetUintID());
        }

        private WorkStationItemSchemeSO[] GetSchemesForProduct(UintID p_productID)
        {
            // Skips null recipes and recipes without a product, and compares only element IDs, so
            // several recipes may share a product.
            return Elements.Where(x => x != null && x.Product != null && x.Product.ElementID == p_productID).ToArray();
        }
    }

    /// <summary>While active (IProductionSceneManager), Scheme is offered as ReplacementSchemes instead.</summary>
    [System.Serializable]
    public class WorkStationSchemeReplacement
    {
        [SerializeField] private WorkStationItemSchemeSO _scheme;
        [SerializeField] private WorkStationItemSchemeSO[] _replacementSchemes = new WorkStationItemSchemeSO[0];

        public WorkStationItemSchemeSO Scheme => _scheme;
        public WorkStationItemSchemeSO[] ReplacementSchemes => _replacementSchemes;
    }
}
