/*
 * Zenject installer asset that binds IForgeSceneManager to a single ForgeSceneManager, created
 * eagerly at install time through NonLazy rather than on first request.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Production.Forge.Logic
{
    [CreateAssetMenu(
        fileName = "Forge_Scene_Installer",
        menuName = "Installers/Production/Forge Scene Installer"
        )]
    public class ForgeSceneInstaller : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IForgeSceneManager>()
                .To<ForgeSceneManager>()
                .AsSingle().NonLazy();
        }
    }
}
