/*
 * Editor component whose Install builds a SmeltingStageManager from its container, the schemes the
 * smelter may accept, the stage config, the effect array, the inherited stage data and the
 * smelting data; the single _vfx field is not passed.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.VF.Settlement.Data;
    using ElleLia.VF.Settlement.Logic;
    using UnityEngine;
    using UnityEngine.VFX;

    public class SmeltingStageInstaller : WorkStationStageInstaller
    {
        #region SERIALIZE FIELDS

        [SerializeField]
        private VisualEffect _vfx;

        [SerializeField]
        private VisualEffect[] _vfxs;

        [SerializeField]
        private WorkStationStageConfigSO _config;

        [SerializeField]
        private WorkStationItemSchemeSO[] _availableSchemes;

        [SerializeField]
        private SmeltingStageData _smeltingData;

        #endregion SERIALIZE FIELDS

        #region INSTALL

        public override void Install()
        {
            new SmeltingStageManager(Container, _availableSchemes, _config, _vfxs, _stageData, _smeltingData);
        }

        #endregion INSTALL
    }
}
