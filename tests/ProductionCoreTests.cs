/*
 * Tests the production scene manager and the product value modifiers in plain worlds, with no UI.
 * The manager sums the handlers of each modifier event onto a base of 1, and it expands schemes
 * through active replacements. The assembly attribute turns off xUnit's parallel running for the
 * whole test assembly, so all test classes run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElleLia.VF.Production.Tests
{
    public class ProductionCoreTests
    {
        [Fact]
        public void SceneManagerIsBoundThroughItsInstallerAndSumsTheHandlersModifiers()
        {
            var world = new World();
            var manager = world.Scene.GetElement<IProductionSceneManager>();

            // The manager from the scene is the same instance Zenject resolves.
            Assert.Same(manager, world.Scene.ResolveFromZenject<IProductionSceneManager>());
            // With no handlers a modifier is 1. Durability adds its handlers (1 + 0.25 + 0.5 =
            // 1.75), while the tanning time subtracts its one (1 - 0.25 = 0.75).
            Assert.Equal(1f, manager.GetToolsDurabilityModifier());
            manager.OnGetToolsDurabilityModifier += () => 0.25f;
            manager.OnGetToolsDurabilityModifier += () => 0.5f;
            manager.OnGetTanningCauldronTimeModifier += () => 0.25f;
            Assert.Equal(1.75f, manager.GetToolsDurabilityModifier());
            Assert.Equal(0.75f, manager.GetTanningCauldronTimeModifier());
        }

        [Fact]
        public void AnActiveReplacementExpandsItsSchemeIntoItsReplacements()
        {
            var world = new World();
            var manager = world.Scene.GetElement<IProductionSceneManager>();
            var handle = world.Get<WorkStationItemSchemeSO>("wb_scheme_handle");
            var club = world.Get<WorkStationItemSchemeSO>("wb_scheme_club");
            var replacement = new WorkStationSchemeReplacement();
            // The replacement's fields are private, so they are set through reflection.
            typeof(WorkStationSchemeReplacement).GetField("_scheme", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(replacement, handle);
            typeof(WorkStationSchemeReplacement).GetField("_replacementSchemes", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(replacement, new[] { club, club });

            manager.AddSchemeReplacement(replacement);
            // The handle expands into its two clubs, followed by the club already listed, giving
            // three clubs; after removal the list comes back as given.
            Assert.Equal(new[] { club, club, club }, manager.CreateSchemesWithReplacements(new[] { handle, club }));
            manager.RemoveSchemeReplacement(replacement);
            Assert.Equal(new[] { handle, club }, manager.CreateSchemesWithReplacements(new[] { handle, club }));
        }

        [Fact]
        public void AProductsValueFollowsItsMaterialsCombinedByTheModifiersType()
        {
            // Loads every data file plus an extra one that defines the test product and the four
            // value modifiers.
            var world = new World(Directory.GetFiles(World.DataFolder, "*.json").Append(Path.Combine(AppContext.BaseDirectory, "TestData", "value_modifiers.json")).ToArray());

            // value_Average also reads a tanning cauldron whose recipe has no product: it is passed over.
            // The anvil's axe: base 30, one iron bar of value 5 (x1.25, rounded up) -> 30 * (7 + 30) / 30.
            Assert.Equal(37, world.Get<ItemSchemeSO>("iron_axe").GetValue());
            var product = world.Get<ItemSchemeSO>("test_product");
            // The four ways of combining the same product's material values give 4 for the
            // average, 3 for the median, 7 for the maximum and 2 for the minimum.
            Assert.Equal(4f, world.Get<ProductMaterialsValueModifier>("value_Average").GetModifier(product));
            Assert.Equal(3f, world.Get<ProductMaterialsValueModifier>("value_Median").GetModifier(product));
            Assert.Equal(7f, world.Get<ProductMaterialsValueModifier>("value_Max").GetModifier(product));
            Assert.Equal(2f, world.Get<ProductMaterialsValueModifier>("value_Min").GetModifier(product));
        }
    }
}
