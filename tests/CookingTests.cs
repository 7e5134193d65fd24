/*
 * Drives the campfire and cooking pot through their UI panels in a test World, advancing game time
 * with Tick and checking the inventory, quests and achievements that result. The helpers build on
 * one another. Campfire gives the items and opens the panel. AddFuel, ChooseSoup and Process click
 * panel elements by index: the recipe list at 1, ingredient slots at 2, their alternatives at 3,
 * pots at 4, the fuel and process buttons at 5 and the fuel popup at 6. StartSoup runs those three
 * in that order. Water and Amount read the results back.
 */
using System.Linq;
using System.Text.Json;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Cooking.Logic;
using ElleLia.VF.Production.Cooking.Presentation;
using TMPro;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Presentation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class CookingTests
    {
        // One game minute per second: a pot of soup cooks in 10 minutes and burns 20 minutes later.
        private static World Campfire(bool p_withMeat = true)
        {
            // Two firewood are given so that one is left after AddFuel burns one, which the first
            // test checks; the meat is left out only for the refusal test.
            var world = new World();
            world.Give("firewood", 2);
            world.Give("waterskin");
            if (p_withMeat)
            {
                world.Give("raw_meat");
            }

            // Every test that uses this helper expects the cooking panel to be open before it
            // clicks anything.
            Assert.True(world.Interact("campfire"));
            Assert.True(world.Ui.GetPanel<CookingUiPanel>().IsActive);
            return world;
        }

        /// <summary>
        /// The index picks one of the panel's fixed elements, so these indices depend on the
        /// panel's layout.
        /// </summary>
        private static UiElement Element(World p_world, int p_index) => p_world.Ui.GetPanel<CookingUiPanel>().PanelReferences.PanelElements[p_index];

        private static void AddFuel(World p_world)
        {
            // Opens the fuel popup, adds one of its first fuel entry with the plus button and
            // confirms.
            Element(p_world, 5).GetReference<Button>("Fuel_Button").Click();
            Element(p_world, 6).RuntimeElements[0].GetComponent<FuelUiItem>().PlusButton.Click();
            Element(p_world, 6).GetReference<Button>("Confirm_Button").Click();
        }

        /// <summary>
        /// Finds a child button by its game object name. First throws if no button has that name,
        /// so a renamed button fails loudly.
        /// </summary>
        private static Button Button(UiElement p_element, string p_name) =>
            p_element.Transform.GetComponentsInChildren<Button>().First(x => x.gameObject.name == p_name);

        /// <summary>
        /// Passing true includes inactive children, so an overlay such as Disabled is found even
        /// when hidden.
        /// </summary>
        private static Transform Child(Component p_root, string p_name) =>
            p_root.GetComponentsInChildren<Transform>(true).First(x => x.gameObject.name == p_name);

        /// <summary>
        /// Single throws unless exactly one recipe entry is labelled "Meat soup".
        /// </summary>
        private static RectTransform SoupRecipe(World p_world) =>
            Element(p_world, 1).RuntimeElements.Single(x => x.GetComponentInChildren<TextMeshProUGUI>().text == "Meat soup");

        // Selects the soup and picks the first alternative offered for each ingredient slot.
        private static void ChooseSoup(World p_world)
        {
            SoupRecipe(p_world).GetComponent<Button>().Click();
            // The soup has two ingredient slots. Each click opens its alternatives on element 3,
            // and the first alternative is taken.
            for (int i = 0; i < 2; i++)
            {
                Button(Element(p_world, 2), $"Ingredient_{i}").Click();
                Element(p_world, 3).RuntimeElements[0].GetComponent<Button>().Click();
            }
        }

        // The panel enables the process button on its next frame.
        private static void Process(World p_world)
        {
            p_world.Tick(0.1f);
            Element(p_world, 5).GetReference<Button>("Process_Button").Click();
        }

        // Fuel added, the soup chosen and its pot started.
        private static void StartSoup(World p_world)
        {
            AddFuel(p_world);
            ChooseSoup(p_world);
            Process(p_world);
        }

        /// <summary>
        /// The first pot on element 4. Clicking it takes out whatever the pot holds, finished,
        /// burnt or half cooked.
        /// </summary>
        private static Button Pot(World p_world) => Button(Element(p_world, 4), "Pot_0");

        /// <summary>
        /// Reads the remaining water of the first waterskin stack as a BufferItem's usage value; a
        /// fresh waterskin holds 100 in these tests.
        /// </summary>
        private static float Water(World p_world) => ((BufferItem)p_world.Inventory.GetStacks(p_world.Get<ItemSchemeSO>("waterskin"))[0].Item).UsageValue;

        private static int Amount(World p_world, string p_scheme) => p_world.Inventory.GetItemAmount(p_world.Get<ItemSchemeSO>(p_scheme));

        [Fact]
        public void CampfireCooksASoupAndTheFoodQuestsAndAchievementCount()
        {
            var world = Campfire();
            StartSoup(world);
            Assert.Equal(1, Amount(world, "firewood"));
            Assert.True(world.Get<GameObject>("campfire_fire").activeSelf);
            Assert.Equal(0, Amount(world, "raw_meat"));
            // The soup drew 20 of the waterskin's 100.
            Assert.Equal(80f, Water(world));

            // Twelve seconds are twelve game minutes: past the 10 the soup needs, short of the 30
            // at which it burns.
            world.Tick(12f);
            Pot(world).Click();
            Assert.Equal(1, Amount(world, "meat_soup"));
            // The quest name is passed as the assertion message, so a failure names the quest that
            // was not completed.
            Assert.All(new[] { "Fuel the campfire", "Cook a meat soup", "Prepare any food" }, x => Assert.True(world.Quests.Single(q => q.name == x).IsCompleted, x));
            Assert.False(world.Achievements.Single(x => x.Scheme.name == "Cook").IsUnlocked); // it wants the grilled meat too
        }

        // The scenario's eat step uses the item as the game's use input does; only a food that was prepared counts.
        [Fact]
        public void EatingThePreparedSoupCompletesTheQuestAndRawMeatDoesNot()
        {
            var world = Campfire();
            StartSoup(world);
            world.Tick(12f);
            Pot(world).Click();
            // Raw meat is given again so the eat step can try a food that was not prepared.
            world.Give("raw_meat");
            var quest = world.Quests.Single(x => x.name == "Eat prepared food");
            Assert.Equal("Eat a meal you cooked: 0/1", quest.GetObjectiveText());

            // Both eat steps run (Run returns true), but only the prepared soup moves the quest.
            Assert.True(Program.Run(world, JsonDocument.Parse("{\"do\": \"eat\", \"item\": \"raw_meat\"}").RootElement));
            Assert.False(quest.IsCompleted);
            Assert.True(Program.Run(world, JsonDocument.Parse("{\"do\": \"eat\", \"item\": \"meat_soup\"}").RootElement));
            Assert.Equal(0, Amount(world, "meat_soup"));
            Assert.True(quest.IsCompleted);
        }

        // The cooking pot cooks in real time while the player stays at it; escape breaks it and keeps the meat.
        [Fact]
        public void CookingPotCooksInRealTimeAndEscapeBreaksIt()
        {
            var world = new World();
            world.Give("raw_meat");
            // The pot's stage manager is taken before interacting so its IsProcessing can be
            // checked across both attempts.
            var pot = world.Element<CookingStageManager>("cooking_pot");
            Assert.True(world.Interact("cooking_pot"));
            // Picks the first recipe and the first alternative of its only ingredient slot,
            // processes, then ticks a second so the pot is processing.
            void Cook()
            {
                Element(world, 1).RuntimeElements[0].GetComponent<Button>().Click();
                Button(Element(world, 2), "Ingredient_0").Click();
                Element(world, 3).RuntimeElements[0].GetComponent<Button>().Click();
                Process(world);
                world.Tick(1f);
                Assert.True(pot.IsProcessing);
            }

            Cook();
            // The close-panel input (escape) while cooking stops the pot; two more seconds show it
            // stays stopped and the meat stays in the inventory.
            world.Scene.GetElement<IInputSceneManager>().UiInputLayout.ClosePanel.Perform();
            world.Tick(2f);
            Assert.False(pot.IsProcessing);
            Assert.Equal(1, Amount(world, "raw_meat"));

            Cook();
            // After 2.5 seconds in all, the meat is replaced by grilled meat and the pot stops.
            world.Tick(1.5f);
            Assert.False(pot.IsProcessing);
            Assert.Equal(0, Amount(world, "raw_meat"));
            Assert.Equal(1, Amount(world, "grilled_meat"));
        }

        [Fact]
        public void PotLeftOnTheFireTooLongGivesBurntFood()
        {
            var world = Campfire();
            StartSoup(world);

            // The pot keeps cooking (and counts) while the player is away.
            world.Scene.GetElement<IInputSceneManager>().UiInputLayout.ClosePanel.Perform();
            // 32 seconds is past the 10 minutes of cooking plus 20 more, so the soup has burnt.
            // The food quest was still counted when the soup was done, with the panel closed.
            world.Tick(32f);
            Assert.True(world.Quests.Single(x => x.name == "Prepare any food").IsCompleted);

            // The panel is reopened only to reach the pot's button.
            world.Interact("campfire");
            Pot(world).Click();
            Assert.Equal(0, Amount(world, "meat_soup"));
            Assert.Equal(1, Amount(world, "burnt_food"));
        }

        [Fact]
        public void PotTakenWhileCookingGivesTheIngredientsBackAndCountsNothing()
        {
            var world = Campfire();
            StartSoup(world);

            // Halfway through cooking: taking the pot gives back the raw meat and the 20 water.
            world.Tick(5f);
            Pot(world).Click();
            Assert.Equal(1, Amount(world, "raw_meat"));
            Assert.Equal(100f, Water(world));

            // Ticking past the cooking time shows nothing is counted after the pot was emptied.
            world.Tick(10f);
            Assert.False(world.Quests.Single(x => x.name == "Prepare any food").IsCompleted);
        }

        [Fact]
        public void RecipeWithoutAnIngredientIsRefused()
        {
            var world = Campfire(p_withMeat: false);
            // The recipe's Disabled overlay is fully opaque because no raw meat is held.
            Assert.Equal(1f, Child(SoupRecipe(world), "Disabled").GetComponent<CanvasGroup>().alpha);

            ChooseSoup(world);
            Process(world);
            // The pot shows no item icon, so nothing was started, and the water is untouched.
            Assert.False(Child(Pot(world), "Item_Icon").gameObject.activeSelf);
            Assert.Equal(100f, Water(world));
        }
    }
}
