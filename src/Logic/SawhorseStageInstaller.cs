/*
 * Installs the sawhorse workstation stage by building its manager from the container, the config,
 * the sawhorse-specific data, the shared stage data and the saw GameObject.
 */
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class SawhorseStageInstaller : WorkStationStageInstaller 
    {
        [SerializeField] private WorkStationStageConfigSO _config;
        [SerializeField] private SawhorseStageData _data;
        
        [SerializeField] private GameObject _sawGO;

        public override void Install()
        {
            new SawhorseStageManager(Container, _config, _data, _stageData, _sawGO);
        }
    }
}
