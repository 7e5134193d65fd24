/*
 * Creates the shelf stage when installed. It passes the container, the shared stage data and the
 * serialized shelf data, whose config becomes the stage config, to a new SawyerShelfStageManager.
 */
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Notification.Logic;
using UnityEngine;
using ElleLia.VF.Settlement.Data;
using ElleLia.Core.Architecture.Data;
using UnityEngine.Localization.SmartFormat.Extensions;
namespace ElleLia.VF.Production.Logic
{
    internal class SawyerShelfStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private SawyerShelfData _data;
        public override void Install()
        {
            new SawyerShelfStageManager(Container, _stageData, _data);
        }
    }
}
