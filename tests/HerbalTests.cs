/*
 * Brews potions at the herbal station through its UI panel. The tests check the ingredients taken,
 * the brewing time, the settlement potion modifier and the achievement for making every potion.
 * Station gives items and opens the panel. Choose clicks the potion in element 1, then each
 * ingredient slot in element 3 and an alternative in the popup at element 5. Process sits on
 * element 4, and finished potions are collected from slots on element 2.
 */
using System.Linq;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Production.Presentation;
using TMPro;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class HerbalTests
    {
        // One game minute per second: a healing potion brews in 30 minutes, a sleeping draught in 20.
        private static World Station(params (string Scheme, int Amount)[] p_items)
        {
            var world = new World();
            foreach (var (scheme, amount) in p_items)
            {
                world.Give(scheme, amount);
            }

            // Every test expects the station panel to be open before choosing.
            Assert.True(world.Interact("herbal_station"));
            Assert.True(world.Ui.GetPanel<HerbalStationUiPanelController>().IsActive);
            return world;
        }

        private static UiElement Element(World p_world, int p_index) =>
            p_world.Ui.GetPanel<HerbalStationUiPanelController>().PanelReferences.PanelElements[p_index];

        // Chooses the potion and, for each ingredient slot, the alternative of that index in the popup.
        private static void Choose(World p_world, string p_potion, params int[] p_alternatives)
        {
            // The potion is matched on the first text in its entry; Single throws unless exactly
            // one entry matches.
            Element(p_world, 1).RuntimeElements.Single(x => x.GetComponentsInChildren<TextMeshProUGUI>()[0].text == p_potion)
                .GetComponent<Button>().Click();
            for (int i = 0; i < p_alternatives.Length; i++)
            {
                // Clicking slot i opens its alternatives on element 5, where the given index is
                // taken.
                Element(p_world, 3).RuntimeElements[i].GetComponent<Button>().Click();
                Element(p_world, 5).RuntimeElements[p_alternatives[i]].GetComponent<Button>().Click();
            }
        }

        private static Button ProcessButton(World p_world) => Element(p_world, 4).GetReference<Button>("Process_Button");

        /// <summary>
        /// Clicking a brewing slot collects its potion only once brewing has finished.
        /// </summary>
        private static void Slot(World p_world, int p_index) => Element(p_world, 2).GetReference<Button>($"Slot#{p_index}").Click();

        private static int Amount(World p_world, string p_scheme) => p_world.Inventory.GetItemAmount(p_world.Get<ItemSchemeSO>(p_scheme));

        /// <summary>
        /// Casts the first stack of the scheme to a BufferItem, for water level, effect modifier
        /// and Guid.
        /// </summary>
        private static BufferItem Item(World p_world, string p_scheme) =>
            (BufferItem)p_world.Inventory.GetStacks(p_world.Get<ItemSchemeSO>(p_scheme))[0].Item;

        [Fact]
        public void HerbalStationBrewsAPotionTakenWithTheSettlementModifier()
        {
            var world = Station(("yarrow", 2), ("waterskin", 1));
            // The handler's 0.25 is added to a base of 1, giving 1.25 on the potion.
            world.Scene.GetElement<IProductionSceneManager>().OnGetPotionsModifier += () => 0.25f;

            Choose(world, "Healing potion", 0, 0);
            ProcessButton(world).Click();
            Assert.Equal(0, Amount(world, "yarrow"));
            // Brewing took both yarrow and 50 of the waterskin's 100 water.
            Assert.Equal(50f, Item(world, "waterskin").UsageValue);

            // Twenty seconds is short of the potion's 30 minutes, so the slot gives nothing.
            world.Tick(20f);
            Slot(world, 0);
            Assert.Equal(0, Amount(world, "healing_potion"));

            // At 31 seconds in all the potion is ready.
            world.Tick(11f);
            Slot(world, 0);
            Assert.Equal(1, Amount(world, "healing_potion"));
            Assert.Equal(1.25f, Item(world, "healing_potion").GetEffectsModifier());
            // The collected potion carries a non-empty Guid.
            Assert.NotEqual(System.Guid.Empty, Item(world, "healing_potion").Guid);
            Assert.True(world.Quests.Single(x => x.name == "Brew a healing potion").IsCompleted);
        }

        [Fact]
        public void HerbalStationRefusesAnIngredientThePlayerLacks()
        {
            var world = Station(("waterskin", 1));
            Choose(world, "Healing potion", 0);

            // Without yarrow, the alternative cannot be picked and processing stays disabled, so
            // no water is used.
            Assert.False(Element(world, 5).RuntimeElements[0].GetComponent<Button>().interactable);
            Assert.False(ProcessButton(world).interactable);
            Assert.Equal(100f, Item(world, "waterskin").UsageValue);
        }

        [Fact]
        public void PotionsAchievementUnlocksOnceEveryPotionWasMade()
        {
            var world = Station(("yarrow", 2), ("chamomile", 2), ("waterskin", 1));
            var achievement = world.Achievements.Single(x => x.Scheme.name == "Herbalist");
            Choose(world, "Healing potion", 0, 0);
            ProcessButton(world).Click();
            Choose(world, "Sleeping draught", 0, 0);
            ProcessButton(world).Click();
            // Two brews at 50 each empty the waterskin, which becomes an empty waterskin.
            Assert.Equal(0, Amount(world, "waterskin"));
            Assert.Equal(1, Amount(world, "empty_waterskin"));

            // 31 seconds covers both the 30 and the 20 minute brews.
            world.Tick(31f);
            Slot(world, 0);
            // Collecting one potion is not enough; the achievement unlocks once the second is
            // collected.
            Assert.False(achievement.IsUnlocked);
            Slot(world, 1);
            Assert.True(achievement.IsUnlocked);
        }
    }
}
