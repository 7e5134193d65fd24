/*
 * Creates the anvil stage manager from the inherited container and stage data plus this
 * component's anvil data. The new instance is not stored here.
 */
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class AnvilStageInstaller : WorkStationStageInstaller
    {
        [SerializeField]
        private AnvilStageData _data;

        public override void Install()
        {
            new AnvilStageManager(Container, _data, _stageData);
        }
    }
}
