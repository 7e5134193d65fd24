/*
 * Creates a SimpleFormingStageManager when installed. It passes the serialized config, ingot
 * reveal time, form controllers, pouring material property and pouring time, so ingots form during
 * an animated pour.
 */
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
namespace ElleLia.VF.Production.Logic
{
    public class SimpleFormingStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private WorkStationStageConfigSO _config;
        [SerializeField] private float _ingotsShowingTime;
        [SerializeField] private IngotFormController[] _formControllers;
        [SerializeField] private PouringMaterialProperty _pouringMaterialProperty;
        /// <summary>
        /// Full length in seconds of the second pour tween; the first tween lasts half of this.
        /// </summary>
        [SerializeField] private float _pouringTime;

        public override void Install()
        {
            new SimpleFormingStageManager(Container, _config, _stageData, _ingotsShowingTime, _formControllers, _pouringMaterialProperty, _pouringTime);
        }
    }
}
