/*
 * Creatable tool assembly scheme adding public, Inspector-editable fields for a render image, a
 * lookup definition, a prefab flag and an override prefab to the base workstation scheme.
 */
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Schemes/Production/Tool Assembly/Tool Assembly Scheme",
                     fileName = "Tool_Assembly_Scheme")]
    public class ToolAssemblySchemeSO : Settlement.Data.WorkStationItemSchemeSO
    {
        public Sprite RenderImage;
        public ToolAssemblySchemeLookupDefinitionSO LookupDefinition;
        public bool IsAddedAsPrefab;
        
        public GameObject OverridePrefab;
    }
}
