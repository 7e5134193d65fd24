/*
 * Groups anvil schemes under a localized name and an icon. Callers can also pick out the schemes
 * that consume a given bar.
 */
using ElleLia.Core.Architecture.Data;
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Definitions/Production/Anvil/Anvil Schemes Category", fileName = "Anvil_Schemes_Category")]
    public class AnvilSchemesCategory : SerializedScriptableObject
    {
        [SerializeField] private LocalizedString _name;
        [SerializeField] private Sprite _icon;
        [SerializeField] private AnvilItemSchemeSO[] _schemes;

        /// <summary>
        /// Falls back to the asset's own name when no localized entry is set; otherwise the
        /// localized text is resolved on each read.
        /// </summary>
        public string Name => _name.IsEmpty ? name : _name.GetLocalizedString();

        public AnvilItemSchemeSO[] Schemes => _schemes;

        public Sprite Icon => _icon;

        /// <summary>
        /// Keeps, in array order, the schemes whose bar ElementID equals the ingot item's ID
        /// converted with GetUintID. No match gives an empty array.
        /// </summary>
        public AnvilItemSchemeSO[] GetSchemesForIngot(BarItem p_ingot) => _schemes.Where(x => x.BarScheme.ElementID == p_ingot.Item.ID.GetUintID()).ToArray();
    }
}
