/*
 * Creates the forming stage when installed, passing the container, the serialized stage config,
 * the shared stage data, the ingot reveal time and the form controllers to a new
 * FormingStageManager.
 */
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
namespace ElleLia.VF.Production.Logic
{
    public class FormingStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private WorkStationStageConfigSO _config;
        /// <summary>
        /// Seconds each form's magma tween lasts; every IngotFormController.Run call receives this
        /// value.
        /// </summary>
        [SerializeField] private float _ingotsShowingTime;
        [SerializeField] private IngotFormController[] _formControllers;

        public override void Install()
        {
            new FormingStageManager(Container, _config, _stageData, _ingotsShowingTime, _formControllers);
        }
    }
}
