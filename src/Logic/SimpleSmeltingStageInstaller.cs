/*
 * Creates a SimpleSmeltingStageManager when installed. It passes the serialized visual effects,
 * config, available schemes and smelting data, plus the shared stage data.
 */
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using UnityEngine.VFX;
namespace ElleLia.VF.Production.Logic
{
    public class SimpleSmeltingStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private VisualEffect[] _vfxs;
        [SerializeField] private WorkStationStageConfigSO _config;
        [SerializeField] private WorkStationItemSchemeSO[] _availableSchemes;
        [SerializeField] private SmeltingStageData _smeltingData;

        public override void Install()
        {
            new SimpleSmeltingStageManager(Container, _availableSchemes, _config, _vfxs, _stageData, _smeltingData);
        }
    }
}
