/*
 * Unity-serialized installer whose Install method constructs a CharcoalKilnStageManager from the
 * container, the kiln-specific data and the inherited _stageData.
 */
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Production.CharcoalKiln.Data;
using ElleLia.VF.Production.CharcoalKiln.Presentation;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.CharcoalKiln.Logic
{
    public class CharcoalKilnStageInstaller : WorkStationStageInstaller
    {
        [SerializeField] private CharcoalKilnStageData _data;

        public override void Install()
        {
            new CharcoalKilnStageManager(Container, _data, _stageData);
        }
    }
}
