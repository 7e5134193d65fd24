/*
 * Creates a SimplePouringStageManager from the serialized config, the visual effect and the shared
 * stage data when installed.
 */
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using UnityEngine.VFX;
namespace ElleLia.VF.Production.Logic
{
    public class SimplePouringStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private VisualEffect _vfx;
        [SerializeField] private WorkStationStageConfigSO _config;

        public override void Install()
        {
            new SimplePouringStageManager(Container, _config, _vfx, _stageData);
        }
    }
}
