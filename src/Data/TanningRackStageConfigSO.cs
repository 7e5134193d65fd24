/*
 * Creatable tanning rack stage config holding a localized name and the item schemes the rack
 * offers.
 */
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Workbench/Tanning Rack Stage Config",
                     fileName = "Tanning_Rack_Stage_Config")]
    public class TanningRackStageConfigSO : WorkStationStageConfigSO
    {
        [SerializeField] private LocalizedString _name;
        [SerializeField] private TanningRackWorkstationItemSchemeSO[] _schemes;

        /// <summary>
        /// Both are internal, so only code in the same assembly reads them.
        /// </summary>
        internal LocalizedString Name => _name;
        internal TanningRackWorkstationItemSchemeSO[] Schemes => _schemes;
    }
}
