/*
 * Drives the tool assembly panel, which is also used by the armor assembly. Choose clicks a scheme
 * row found by its displayed name, the craft button starts the work, and ticking time finishes it.
 * The cases check that materials are taken at start and that the user's production speed
 * multiplier applies. They also check durability, a quest, and an achievement that unlocks only
 * after the last scheme. The production modifiers are supplied by handlers on
 * IProductionSceneManager events. The workbench's Queue helper is reused for the cloth case.
 */
using System.Linq;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Production.Presentation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class ToolAssemblyTests
    {
        [Fact]
        public void ToolsAreAssembledOverTimeAndTheAchievementUnlocksAfterTheLastScheme()
        {
            var world = new World();
            world.Give("tool_handle", 2);
            world.Give("axe_head", 1);
            world.Give("wood", 1);
            // With the multiplier at 1.5, the axe is still processing at 1.5 seconds and done by
            // 2.5 seconds.
            world.User.ProductionSpeedMultiplier = 1.5f;
            var stage = world.Element<ToolAssemblyStageManager>("tool_assembly");
            var achievement = world.Achievements.Single(x => x.Scheme.name == "Toolmaker");

            Assert.True(world.Interact("tool_assembly"));
            Choose(world, "Axe");
            world.Get<Button>("ta_craft_button").Click();
            // The axe head leaves the inventory as soon as craft is clicked, before any time
            // passes.
            Assert.Equal(0, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("axe_head")));
            world.Tick(1.5f);
            Assert.True(stage.IsProcessing);
            world.Tick(1f);

            Assert.False(stage.IsProcessing);
            var axe = (ToolItem)world.Inventory.GetStack(world.Get<ItemSchemeSO>("axe")).Item;
            Assert.Equal(200, axe.MaxDurability);
            Assert.True(world.Quests.Single(x => x.name == "Assemble an axe").IsCompleted);
            // The achievement stays locked after the axe and unlocks only once the hammer is
            // assembled.
            Assert.False(achievement.IsUnlocked);

            Assert.True(world.Interact("tool_assembly"));
            Choose(world, "Hammer");
            world.Get<Button>("ta_craft_button").Click();
            world.Tick(2.5f);

            Assert.True(achievement.IsUnlocked);
            // The hammer shows up as the scene's single pickable instead of going straight to the
            // inventory, and picking it adds it.
            Assert.True(world.Scene.GetElement<PickableSceneManager>().Pickables.Single().Pick(world.Player));
            Assert.Equal(1, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("hammer")));
        }

        [Fact]
        public void WithoutMaterialsTheCraftButtonIsDisabled()
        {
            var world = new World();
            world.Give("tool_handle", 1);

            Assert.True(world.Interact("tool_assembly"));
            Choose(world, "Axe");
            var craft = world.Get<Button>("ta_craft_button");
            craft.Click();

            // With one handle the craft button is not interactable, so the click starts nothing
            // and the handle is kept.
            Assert.False(craft.interactable);
            Assert.False(world.Element<ToolAssemblyStageManager>("tool_assembly").IsProcessing);
            Assert.Equal(1, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("tool_handle")));
        }

        // The armor assembly (ArmorAssembly config, the same panel) applies the armor statistics modifier to durability
        // and defence (196647); the workbench applies the cloths durability modifier to a cloth.
        [Fact]
        public void ArmorAndClothGetTheirProductionModifiers()
        {
            var world = new World();
            world.Give("leather", 2);
            world.Give("leather_strip", 4);
            var production = world.Scene.GetElement<IProductionSceneManager>();
            // The scene manager gets its armor statistics modifier (0.5) and its cloth durability
            // modifier (0.25) from these handlers.
            production.OnGetArmorsAndShieldsStatisticsModifier += () => 0.5f;
            production.OnGetClothsDurabilityModifier += () => 0.25f;

            Assert.True(world.Interact("armor_assembly"));
            Choose(world, "Leather armor");
            world.Get<Button>("ta_craft_button").Click();
            world.Tick(3.5f);
            var armor = (ClothItem)world.Inventory.GetStack(world.Get<ItemSchemeSO>("leather_armor")).Item;
            // The armor's durability and defence both carry the 0.5 armor statistics modifier.
            Assert.Equal(180, armor.MaxDurability);
            Assert.Equal(new[] { 10f, 150f }, armor.StatModifiers.Single(x => x.StatID.Value == 196647u).Modifiers.Select(x => x.Value));

            Assert.True(world.Interact("workbench"));
            WorkbenchTests.Queue(world, "wb_scheme_gloves");
            world.Get<Button>("wb_craft_button").Click();
            world.Tick(2.5f);
            var gloves = (ClothItem)world.Inventory.GetStack(world.Get<ItemSchemeSO>("leather_gloves")).Item;
            // The gloves' durability carries the 0.25 cloth durability modifier.
            Assert.Equal(100, gloves.MaxDurability);
        }

        // Click the scheme's row in the panel's list.
        private static void Choose(World p_world, string p_name)
        {
            p_world.Get<GameObject>("ta_schemes").GetComponentsInChildren<ToolAssemblyUiScheme>()
                .Single(x => x.Name.text == p_name).Button.Click();
        }
    }
}
