/*
 * Editor component whose Install builds a TannersCauldronStageManager from its container, the
 * serialized cauldron config and its stage data; it derives from ObjectContainerInstaller rather
 * than WorkStationStageInstaller.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.Core.Architecture.Logic;
    using ElleLia.VF.Production.Data;
    using UnityEngine;

    public sealed class TannersCauldronStageInstaller : ObjectContainerInstaller
    {
        #region SERIALIZE FIELDS

        [SerializeField]
        private TannersCauldronConfigSO _config;
        [SerializeField]
        private TannersCauldronStageData _data;

        #endregion SERIALIZE FIELDS

        #region INSTALL

        public override void Install()
        {
            new TannersCauldronStageManager(Container, _config, _data);
        }

        #endregion INSTALL
    }
}
