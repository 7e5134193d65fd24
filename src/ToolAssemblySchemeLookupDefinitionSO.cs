/*
 * Asset pairing a tool assembly scheme with layout entries for its ingredient slots, and matching
 * search text against the asset's identity.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Production.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.VF.Production
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Tool Assembly/Scheme Lookup Definition")]
    public class ToolAssemblySchemeLookupDefinitionSO : DatabaseElementSO, ISearchFilterable
    {
        /// <summary>
        /// Display name is the asset name with underscores turned into spaces and "Definition"
        /// removed: "Hammer_Definition" becomes "Hammer Definition", then "Hammer ", then "Hammer".
        /// </summary>
        public override string ElementName => base.name.Replace("_", " ").Replace("Definition", "").TrimEnd();
        [SerializeField] private ToolAssemblySchemeSO _scheme;
        [SerializeField] private ToolAssemblySchemeLookupIngredient[] _ingredients;
        
        public ToolAssemblySchemeSO Scheme => _scheme;
        public ToolAssemblySchemeLookupIngredient[] Ingredients => _ingredients;

        /// <summary>
        /// Case-insensitive substring match against the numeric ID, its hex form, the display name
        /// and the raw asset name; any single hit counts. A null search string throws on ToLower.
        /// </summary>
        public bool IsMatch(string p_searchString)
        {
            var search = p_searchString.ToLower();
            return ElementID.Value.ToString().ToLower().Contains(search)
                   || ElementID.ToHex().ToLower().Contains(search)
                   || ElementName.ToLower().Contains(search)
                   || base.name.ToLower().Contains(search);
        }
        
        /// <summary>
        /// Clears the scene slot reference on every ingredient entry; a null ingredients array
        /// throws here.
        /// </summary>
        private void DisposeHandler()
        {
            foreach (var ingredient in _ingredients)
            {
                ingredient.SlotReference = null;
            }
        }

        #region Editor

        public void Editor_SaveSlots()
        {
        }
        
        public void Editor_ValidateSlots()
        {
        }

        public void Editor_ReloadSlots()
        {
        }

        public void Editor_VisualizeSlots()
        {
        }
        
        private void Editor_InitializeArray()
        {
        }
        
        private void Editor_InitializeNullIngredients()
        {
        }
        #endregion
    }
}
