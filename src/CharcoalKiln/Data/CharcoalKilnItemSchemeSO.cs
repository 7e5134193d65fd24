/*
 * Asset describing one charcoal kiln recipe: it extends the work station item scheme with the
 * large resource type that must be loaded into the kiln to produce it.
 */
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Production.CharcoalKiln.Data
{
    [CreateAssetMenu(menuName = "Schemes/Production/Charcoal Kiln Item Scheme", fileName = "_Charcoal_Kiln_Item_Scheme")]
    public class CharcoalKilnItemSchemeSO : WorkStationItemSchemeSO
    {
        #region VARIABLES

        /// <summary>
        /// Compared by reference against the held resource's type to pick this recipe.
        /// </summary>
        [SerializeField] private LargeResourceTypeSO _largeResourceMaterial;

        #endregion VARIABLES

        #region PROPERTIES

        public LargeResourceTypeSO LargeResourceMaterial => _largeResourceMaterial;

        #endregion PROPERTIES
    }
}
