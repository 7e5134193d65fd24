/*
 * Creatable category asset grouping tool assembly schemes under a localized name and icon. The
 * scheme array can be reset to empty and then grown by appending batches, and HasScheme tests
 * membership.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Tool Assembly/Tool Assembly Category",
                     fileName = "Tool_Assembly_Category")]
    public class ToolAssemblyCategorySO : ScriptableObject
    {
        [SerializeField] private LocalizedString      _name;
        [SerializeField] private Sprite               _icon;
        [SerializeField] private ToolAssemblySchemeSO[] _schemes;
        
        public LocalizedString Name => _name;
        public Sprite Icon => _icon;
        public ToolAssemblySchemeSO[] Schemes => _schemes;

        internal bool HasScheme(ToolAssemblySchemeSO p_scheme)
        {
            // Compares each element with Unity's overloaded ==; an empty array returns false.
            foreach (ToolAssemblySchemeSO scheme in _schemes)
            {
                if (p_scheme == scheme)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Must run before AddSchemes when the array has never been assigned, since AddSchemes
        /// reads its Length.
        /// </summary>
        internal void InitializeSchemesArray() => _schemes = Array.Empty<ToolAssemblySchemeSO>();
        internal void AddSchemes(ToolAssemblySchemeSO[] p_schemes)
        {
            int length = _schemes.Length;
            
            // Grows to old length plus batch length, then copies the batch after the old items: 3
            // existing and 2 new give 5, copied in at index 3. Duplicates are not filtered.
            Array.Resize(ref _schemes, _schemes.Length + p_schemes.Length);
            
            p_schemes.CopyTo(_schemes, length);
        }
        
        private IEnumerable GetSchemesDropdown() => null;
    }
}
