/*
 * Builds the sawyer belt stage by constructing its manager from the container, the stage data and
 * the belt data set in the inspector.
 */
using AK.Wwise.Unity.API.WwiseTypes;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    internal class SawyerBeltStageInstaller : WorkStationStageInstaller
    {
        [SerializeField]
        private SawyerBeltData _data;
        
        public override void Install()
        {
            new SawyerBeltStageManager(Container,  _stageData, _data);
        }
    }
}
