/*
 * Editor component whose Install builds a PouringStageManager from its container, the serialized
 * stage config, the visual effect and the inherited stage data; this class keeps no reference to
 * the new manager.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.VF.Settlement.Data;
    using ElleLia.VF.Settlement.Logic;
    using UnityEngine;
    using UnityEngine.VFX;

    public class PouringStageInstaller : WorkStationStageInstaller
    {
        #region SERIALIZE FIELDS

        [SerializeField] private WorkStationStageConfigSO _config;
        [SerializeField] private VisualEffect _vfx;

        #endregion SERIALIZE FIELDS

        #region INSTALL

        public override void Install()
        {
            new PouringStageManager(Container, _config, _vfx, _stageData);
        }

        #endregion INSTALL
    }
}
