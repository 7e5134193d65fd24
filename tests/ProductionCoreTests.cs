using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class ProductionCoreTests
    {
        [Fact]
        public void SceneManagerIsBoundThroughItsInstallerAndSumsTheHandlersModifiers()
        {
            var world = new World();
            var manager = world.Scene.GetElement<IProductionSceneManager>();

            Assert.Same(manager, world.Scene.ResolveFromZenject<IProductionSceneManager>());
            Assert.Equal(1f, manager.GetToolsDurabilityModifier());
            manager.OnGetToolsDurabilityModifier += () => 0.25f;
            manager.OnGetToolsDurabilityModifier += () => 0.5f;
            manager.OnGetTanningCauldronTimeModifier += () => 0.25f;
            Assert.Equal(1.75f, manager.GetToolsDurabilityModifier());
            Assert.Equal(0.75f, manager.GetTanningCauldronTimeModifier());
        }
    }
}
