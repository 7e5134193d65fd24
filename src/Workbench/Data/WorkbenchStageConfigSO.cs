/*
 * Asset for a workbench stage. It adds a workbench type and the list of craftable schemes to the
 * shared stage config and exposes both read-only.
 */
namespace ElleLia.VF.Production.Workbench.Data
{
    using ElleLia.VF.Settlement.Data;
    using UnityEngine;
    
    [CreateAssetMenu(menuName = "Configs/Production/Workbench/Workbench Stage Config", fileName = "Workbench_Stage_Config")]
    public class WorkbenchStageConfigSO : WorkStationStageConfigSO
    {
        [SerializeField] private WorkbenchType _type;
        [SerializeField] private WorkStationItemSchemeSO[] _schemes;

        public WorkbenchType Type => _type;
        public WorkStationItemSchemeSO[] Schemes => _schemes;
    }
}
