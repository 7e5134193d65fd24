/*
 * A Zenject asset installer that binds the scene's production config instance, plus one
 * ProductionSceneManager as IProductionSceneManager that is created eagerly.
 */
using ElleLia.VF.Production.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Production.Logic
{
    [CreateAssetMenu(menuName = "Installers/Production/Production Scene Installer", fileName = "Production_Scene_Installer")]
    internal class ProductionSceneInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] private ProductionSceneConfigSO _config;

        public override void InstallBindings()
        {
            // ProductionObjectManager resolves this config from Zenject in its constructor.
            Container.Bind<ProductionSceneConfigSO>().FromInstance(_config);
            Container.Bind<IProductionSceneManager>().To<ProductionSceneManager>().AsSingle().NonLazy();
        }
    }
}
