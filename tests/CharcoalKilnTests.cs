/*
 * Exercises the charcoal kiln on a World. A log carried as a large resource is put in with the
 * interaction at index PUT, the kiln burns while world.Tick advances time, and products are taken
 * with the interaction at index TAKE, which is refused before the burn is done. The tests cover
 * the HUD texts for slots and output, the refusal of a wrong resource and of a third log, a config
 * extended by reflection with a second scheme for a stone block, and a save taken mid-burn and
 * loaded into a fresh World that then finishes the burn.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.CharcoalKiln.Data;
using ElleLia.VF.Production.CharcoalKiln.Logic;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Save.Logic;
using TMPro;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class CharcoalKilnTests
    {
        /// <summary>
        /// Indices of the kiln's two interactions as passed to World.Interact: put the carried
        /// resource in, or take the products out.
        /// </summary>
        private const int PUT = 0;
        private const int TAKE = 1;

        /// <summary>
        /// Charcoal count in the player's inventory, looked up through the charcoal item scheme.
        /// </summary>
        private static int Charcoal(World p_world) => p_world.Inventory.GetItemAmount(p_world.Get<ItemSchemeSO>("charcoal"));

        // A log burns for 30 game minutes (one per second) into 3 charcoal.
        [Fact]
        public void KilnBurnsACarriedLogIntoCharcoal()
        {
            var world = new World();
            var kiln = world.Element<CharcoalKilnStageManager>("charcoal_kiln");

            // The interaction panel shows the kiln's hint (core.json) on the frame after the player selects the kiln.
            SawyerTests.Carry(world, "log_prefab");
            Assert.True(world.Interact("charcoal_kiln", PUT));
            world.Tick(0.1f);
            Assert.False(world.LargeResources.IsCarrying);
            Assert.True(kiln.IsProcessing);
            // One of the kiln's two slots now holds a log.
            Assert.Equal("<color=white>1/2</color>", world.Get<TextMeshProUGUI>("kh_slots").text);

            // Time so far is 0.1 + 10 = 10.1 seconds, short of the 30 a log needs, so the take
            // below is refused.
            world.Tick(10f);
            Assert.False(world.Interact("charcoal_kiln", TAKE));

            // Now 31.1 seconds in total, past 30, so the slot is finished and 3 charcoal wait as
            // output.
            world.Tick(21f);
            Assert.False(kiln.IsProcessing);
            Assert.Equal("3", world.Get<TextMeshProUGUI>("kh_output_amount").text);
            Assert.True(world.Interact("charcoal_kiln", TAKE));
            Assert.Equal(3, Charcoal(world));
            // Taking the charcoal frees the slot again.
            Assert.Equal("<color=white>0/2</color>", world.Get<TextMeshProUGUI>("kh_slots").text);
        }

        [Fact]
        public void KilnRefusesAWrongResourceAndALogWhenFull()
        {
            var world = new World();
            SawyerTests.Carry(world, "kiln_stone");
            Assert.False(world.Interact("charcoal_kiln", PUT));
            // Drops the refused stone so the next carries start with empty hands.
            world.LargeResources.DropAllResources();

            // Two logs fill both slots, so the third one below is refused and stays carried.
            for (int i = 0; i < 2; i++)
            {
                SawyerTests.Carry(world, "log_prefab");
                Assert.True(world.Interact("charcoal_kiln", PUT));
            }

            SawyerTests.Carry(world, "log_prefab");
            Assert.False(world.Interact("charcoal_kiln", PUT));
            Assert.True(world.LargeResources.IsCarrying);
        }

        // A kiln whose config also burns a stone block into ore: a take gives each finished slot its own product.
        [Fact]
        public void KilnGivesEachFinishedSlotItsOwnProduct()
        {
            // Reads every JSON file in the data folder plus TestData/kiln_stone.json, which the
            // default World does not load.
            var world = new World(Directory.GetFiles(World.DataFolder, "*.json").Append(Path.Combine(AppContext.BaseDirectory, "TestData", "kiln_stone.json")).ToArray());
            // Replaces the config's private _items array by reflection, so the kiln has a scheme
            // for the stone block as well as the one for the log.
            typeof(CharcoalKilnStageConfigSO).GetField("_items", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(world.Get<CharcoalKilnStageConfigSO>("kiln_config"),
                new[] { world.Get<CharcoalKilnItemSchemeSO>("kiln_charcoal_scheme"), world.Get<CharcoalKilnItemSchemeSO>("kiln_ore_scheme") });
            SawyerTests.Carry(world, "log_prefab");
            Assert.True(world.Interact("charcoal_kiln", PUT));
            SawyerTests.Carry(world, "kiln_stone");
            Assert.True(world.Interact("charcoal_kiln", PUT));

            // After 31 seconds one take gives 3 charcoal for the log and 1 ore for the stone, so
            // each finished slot yields its own product.
            world.Tick(31f);
            Assert.True(world.Interact("charcoal_kiln", TAKE));
            Assert.Equal(3, Charcoal(world));
            Assert.Equal(1, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("iron_ore")));
        }

        [Fact]
        public void BurningSlotIsSavedAndLoaded()
        {
            var world = new World();
            SawyerTests.Carry(world, "log_prefab");
            // The put is not asserted here, since the first test already checks it.
            world.Interact("charcoal_kiln", PUT);
            world.Tick(10f);
            // Saves the kiln 10 seconds into the burn.
            var register = world.Project.GetElement<SaveProjectManager>().Save(world.Element<CharcoalKilnStageManager>("charcoal_kiln"));

            // A fresh World with its own kiln, so only the saved register carries the burning slot
            // across.
            var loaded = new World();
            var kiln = loaded.Element<CharcoalKilnStageManager>("charcoal_kiln");
            loaded.Project.GetElement<SaveProjectManager>().Load(kiln, register);
            Assert.True(kiln.IsProcessing);
            // The loaded slot is still burning, so a take right after loading is refused.
            Assert.False(loaded.Interact("charcoal_kiln", TAKE));

            // 31 seconds is more than the full 30 a log needs, so the loaded slot finishes and its
            // 3 charcoal can be taken.
            loaded.Tick(31f);
            Assert.True(loaded.Interact("charcoal_kiln", TAKE));
            Assert.Equal(3, Charcoal(loaded));
        }
    }
}
