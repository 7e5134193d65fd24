/*
 * Exercises the smelter and the simple smelter through their UI. A recipe row is clicked, fuel is
 * added in the fuel modal, Smelt is pressed, time is ticked, the panel is closed, the pouring
 * stage is entered and every pickable is collected. SmeltIron builds the shared state up to the
 * pressed Smelt button. Count reads an inventory stack and treats a missing stack as zero. PickAll
 * is internal so other test classes can reuse it. The cases check materials, quests, pausing when
 * fuel runs out, refusal when materials are short, and a smelt carried across a save.
 */
using System.Linq;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Quests.Logic;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Production.Presentation;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class SmelterTests
    {
        [Fact]
        public void SmeltingPouringAndFormingTurnOreAndFuelIntoIngots()
        {
            var world = SmeltIron(2);
            // With two charcoal added, none is left in the inventory, and all three iron ore are
            // already gone right after Smelt is pressed.
            Assert.Equal(0, Count(world, "iron_ore"));
            Assert.Equal(0, Count(world, "charcoal"));

            // After 61 seconds the smelt has ended and the sm_ready object is active. The panel
            // must then be closed before the pouring stage is interacted with.
            world.Tick(61);
            Assert.True(world.Get<GameObject>("sm_ready").activeSelf);
            ClosePanel(world);
            Assert.True(world.Interact("smelter_pouring"));
            PickAll(world);

            // Forming ends when the pickables are picked, and the ingots reach the inventory
            // through that pick.
            Assert.Equal(2, Count(world, "iron_ingot"));
            Assert.True(world.Get<QuestNode>("quest_smelter_smelting").IsCompleted);
            Assert.True(world.Get<QuestNode>("quest_smelter_pouring").IsCompleted);
            Assert.True(world.Get<QuestNode>("quest_smelter_forming").IsCompleted);
        }

        [Fact]
        public void SimpleSmelterSmeltsPoursAndFormsTheSameWay()
        {
            var world = new World();
            world.Give("copper_ore", 2);
            world.Give("charcoal", 2);

            Assert.True(world.Interact("simple_smelter_smelting"));
            PickRecipe(world, "recipe_copper_ingot");
            AddFuel(world, 2);
            Click(world, "sm_btn_smelt");
            // The simple smelter finishes within 41 seconds, after which the same close, pour and
            // pick steps apply.
            world.Tick(41);
            ClosePanel(world);
            Assert.True(world.Interact("simple_smelter_pouring"));
            PickAll(world);

            Assert.Equal(1, Count(world, "copper_ingot"));
            // After pouring, the simple smelting stage can be interacted with again.
            Assert.True(world.Element<SimpleSmeltingStageManager>("simple_smelter_smelting").IsInteractionEnable());
        }

        [Fact]
        public void SmeltIsRefusedWithoutTheMaterialsOfAllPickedRecipes()
        {
            var world = new World();
            world.Give("iron_ore", 3);

            world.Interact("smelter_smelting");
            PickRecipe(world, "recipe_iron_ingot");
            // The iron recipe is picked twice against three ore. Smelt is then refused: nothing
            // starts and none of the ore is taken.
            PickRecipe(world, "recipe_iron_ingot");
            Click(world, "sm_btn_smelt");

            Assert.False(world.Element<SmeltingStageManager>("smelter_smelting").IsProcessing);
            Assert.Equal(3, Count(world, "iron_ore"));
        }

        [Fact]
        public void SmeltPausesWhenTheFuelRunsOut()
        {
            var world = SmeltIron(1);
            var smelting = world.Element<SmeltingStageManager>("smelter_smelting");
            // With a single charcoal the timer reads 00:30 after 40 seconds and still reads 00:30
            // after 20 more. The fuel ran out and the smelt is paused, but IsProcessing stays
            // true, so it was not cancelled.
            world.Tick(40);
            Assert.Equal("00:30", world.Get<TextMeshProUGUI>("sm_time").text);
            world.Tick(20);
            Assert.Equal("00:30", world.Get<TextMeshProUGUI>("sm_time").text);
            Assert.True(smelting.IsProcessing);

            // This adds the second charcoal. 31 more seconds cover the 30 shown on the timer, and
            // the smelt ends.
            AddFuel(world, 1);
            world.Tick(31);
            Assert.False(smelting.IsProcessing);
        }

        [Fact]
        public void SmeltingGoesOnAfterASaveIsLoadedMidSmelt()
        {
            var world = SmeltIron(2);
            world.Tick(10);
            // The save is taken 10 seconds into the smelt. In the loaded world 51 seconds finish
            // it, and 10 plus 51 gives the same 61 seconds as an unbroken run.
            var save = world.Project.GetElement<SaveProjectManager>().Save(world.Element<SmeltingStageManager>("smelter_smelting"));

            var loaded = new World();
            var smelting = loaded.Element<SmeltingStageManager>("smelter_smelting");
            loaded.Project.GetElement<SaveProjectManager>().Load(smelting, save);
            Assert.True(smelting.IsProcessing);
            loaded.Tick(51);
            Assert.False(smelting.IsProcessing);
            Assert.True(loaded.Interact("smelter_pouring"));
            PickAll(loaded);

            Assert.Equal(2, Count(loaded, "iron_ingot"));
        }

        // Three iron ore and two charcoal given; the iron ingot picked, p_fuel charcoal added and Smelt pressed.
        private static World SmeltIron(int p_fuel)
        {
            var world = new World();
            world.Give("iron_ore", 3);
            world.Give("charcoal", 2);
            Assert.True(world.Interact("smelter_smelting"));
            PickRecipe(world, "recipe_iron_ingot");
            AddFuel(world, p_fuel);
            Click(world, "sm_btn_smelt");
            return world;
        }

        /// <summary>
        /// A scheme with no stack in the inventory counts as zero.
        /// </summary>
        private static int Count(World p_world, string p_item) => p_world.Inventory.GetStack(p_world.Get<ItemSchemeSO>(p_item))?.Amount ?? 0;

        private static void Click(World p_world, string p_button) => p_world.Get<Button>(p_button).Click();

        /// <summary>
        /// This closes the open panel by performing the ClosePanel input action instead of pressing
        /// a button.
        /// </summary>
        private static void ClosePanel(World p_world) => p_world.Scene.GetElement<IInputSceneManager>().UiInputLayout.ClosePanel.Perform();

        // A click on a recipe reaches its scheme controller through the event system.
        private static void PickRecipe(World p_world, string p_recipe)
        {
            var recipe = p_world.Get<WorkStationItemSchemeSO>(p_recipe);
            // The recipe row is found by its scheme among the smelting view's children, then
            // clicked with pointer data that has no event system.
            p_world.Get<GameObject>("smelting_view").GetComponentsInChildren<SmeltingUiScheme>().First(x => x.Scheme == recipe)
                .OnPointerClick(new PointerEventData(null));
        }

        private static void AddFuel(World p_world, int p_amount)
        {
            Click(p_world, "sm_fuel");
            // Only the first fuel row is used. Its plus button is pressed once per unit, then the
            // modal is confirmed.
            var fuel = p_world.Get<GameObject>("sm_fuel_modal").GetComponentsInChildren<FuelUiItem>().First();
            for (int i = 0; i < p_amount; i++)
            {
                fuel.PlusButton.Click();
            }

            Click(p_world, "sm_fm_confirm");
        }

        internal static void PickAll(World p_world)
        {
            // The loop runs over a ToList snapshot, so any change Pick makes to the pickables
            // collection does not disturb it. Each pick must succeed.
            foreach (var pickable in p_world.Scene.GetElement<PickableSceneManager>().Pickables.ToList())
            {
                Assert.True(pickable.Pick(p_world.Player));
            }
        }
    }
}
