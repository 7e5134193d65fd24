/*
 * Asset listing the tool assembly scheme lookup definitions; the field-targeted attribute lets
 * Unity serialize the backing field of the overridden Elements property.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.VF.Production
{
    [CreateAssetMenu(menuName = "Databases/Tool Assembly/Tool Assembly Scheme Lookup Database", fileName = "Tool_Assembly_Scheme_Lookup_Database")]
    public class ToolAssemblySchemeLookupDatabaseSO : DatabaseSO<ToolAssemblySchemeLookupDefinitionSO>
    {
        [field: SerializeField]
        public override ToolAssemblySchemeLookupDefinitionSO[] Elements { get; set; }
    }
}
