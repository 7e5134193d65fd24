/*
 * Builds the sawyer gearbox stage by constructing a SawyerGearboxStageManager from the container,
 * the stage data and the gearbox data set in the inspector.
 */
using AK.Wwise.Unity.API.WwiseTypes;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    internal class SawyerGearboxStageInstaller : WorkStationStageInstaller
    {
        [SerializeField]
        private SawyerGearboxData _data;
        
        public override void Install()
        {
            new SawyerGearboxStageManager(Container,  _stageData, _data);
        }
    }
}
