/*
 * Scene installer that creates a CookingProcessStageManager for the container, passing it the
 * stage definition and station stage data assigned in the Unity inspector.
 */
#region
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Settlement.Data;
using UnityEngine;
#endregion

namespace ElleLia.VF.Production.Cooking.Logic
{
    internal class CookingProcessStageInstaller : ObjectContainerInstaller
    {
        [SerializeField] private WorkStationStageData _data;

        [SerializeField] private CookingProcessStageDefinition _definition;

        public override void Install()
        {
            new CookingProcessStageManager(Container, _definition, _data);
        }
    }
}
