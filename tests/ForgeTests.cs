/*
 * Exercises the forge: bars held in the second hand while pliers are in hand, heated in a forge
 * slot, picked up again and cooling, plus the bellows' effect on the forge's efficiency. Smith and
 * PutInForge are internal so other test classes can share them. Smith equips the pliers before
 * anything else and can heat the first bar given. Efficiency reads the forge's
 * EfficiencyController and its Efficiency through reflection, including non-public members.
 */
using System.Reflection;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Forge.Logic;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class ForgeTests
    {
        // Pliers in hand and the bars given; p_heat: the first bar is heated in the forge and picked up again.
        internal static World Smith(bool p_heat, params string[] p_bars)
        {
            var world = new World();
            world.Give("pliers");
            foreach (var bar in p_bars)
            {
                world.Give(bar);
            }

            // The pliers must be in hand first; without them a bar cannot be equipped, as
            // NoBarWithoutPliersAndAHotBarStaysInThePliers shows.
            Assert.True(world.Equipment.EquipWithAnimation(world.Inventory.GetStack(world.Get<ItemSchemeSO>("pliers"))));
            if (p_heat)
            {
                // Ten seconds with the first bar in the forge is enough to heat it, as the radial
                // menu test shows at 4 plus 6 seconds.
                PutInForge(world, p_bars[0]);
                world.Tick(10f);
                // Interacting with the first slot takes the bar back; the short tick lets it reach
                // the hand.
                Assert.True(world.Interact("forge_slot_1"));
                world.Tick(0.1f);
            }

            return world;
        }

        internal static void PutInForge(World p_world, string p_bar)
        {
            // With true the bar goes to the second hand, where the forge takes it from.
            Assert.True(p_world.Equipment.EquipWithAnimation(p_world.Inventory.GetStack(p_world.Get<ItemSchemeSO>(p_bar)), true));
            // The forge stage takes the bar from the hand into a free slot; the tick lets the move
            // finish.
            Assert.True(p_world.Interact("forge_stage"));
            p_world.Tick(0.1f);
        }

        private static float Efficiency(World p_world)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var controller = typeof(ForgeStageManager).GetProperty("EfficiencyController", flags).GetValue(p_world.Element<ForgeStageManager>("forge_stage"));
            return (float)controller.GetType().GetProperty("Efficiency", flags).GetValue(controller);
        }

        [Fact]
        public void ABarChosenInTheRadialMenuHeatsInTheForgeAndCoolsInHand()
        {
            var world = Smith(false, "iron_bar");
            var radial = world.Ui.GetPanel<ConstructionUIController>();
            radial.ShowHidePanel(true);
            // The second element of the radial menu's current group puts the iron bar into the
            // second hand.
            radial.SelectElement(radial.CurrentGroup.Elements[1]);
            var bar = world.Equipment.GetItemInSecondHand<BarItem>();
            Assert.Equal("Iron bar", bar.Name);

            // The same bar instance leaves both the hand and the inventory and sits in the first
            // slot.
            Assert.True(world.Interact("forge_stage"));
            world.Tick(0.1f);
            Assert.Null(world.Equipment.GetItemInSecondHand());
            Assert.False(world.Inventory.HasItem(bar));
            Assert.Same(bar, world.Element<IForgeStageBarManager>("forge_slot_1").Bar);

            // One bellows push before heating. After 4 seconds the heat is between 0.3 and 0.6,
            // and after 10 the bar counts as heated.
            world.Element<BellowsStageManager>("forge_bellows").Process();
            world.Tick(4f);
            Assert.InRange(bar.Heat, 0.3f, 0.6f);
            world.Tick(6f);
            Assert.True(bar.IsHeated);
            Assert.Contains(world.Quests, x => x.name == "Heat an iron bar" && x.IsCompleted);

            // Picked up, the bar stays hot for a while: after 35 seconds its heat is still 0.4 to
            // 0.6, and 6 seconds later it is 0.
            Assert.True(world.Interact("forge_slot_1"));
            world.Tick(0.1f);
            Assert.Same(bar, world.Equipment.GetItemInSecondHand());
            Assert.True(world.Element<IForgeStageBarManager>("forge_slot_1").IsEmpty);
            world.Tick(35f);
            Assert.InRange(bar.Heat, 0.4f, 0.6f);
            world.Tick(6f);
            Assert.Equal(0f, bar.Heat);
        }

        [Fact]
        public void TheBellowsRaiseEfficiencyUpTo250ThenItDecaysTo100()
        {
            var world = Smith(false);
            var bellows = world.Element<BellowsStageManager>("forge_bellows");
            // With no bellows use, efficiency sits at its base of 100.
            Assert.Equal(100f, Efficiency(world));

            // Forty pushes drive efficiency to its cap of 250.
            for (int i = 0; i < 40; i++)
            {
                bellows.Process();
            }

            Assert.Equal(250f, Efficiency(world));
            // It holds at 250 for at least 9.5 seconds, is near 240 at 15 and back to 100 at 95.
            world.Tick(9.5f);
            Assert.Equal(250f, Efficiency(world));
            world.Tick(5.5f);
            Assert.InRange(Efficiency(world), 238f, 242f);
            world.Tick(80f);
            Assert.Equal(100f, Efficiency(world));
        }

        [Fact]
        public void NoBarWithoutPliersAndAHotBarStaysInThePliers()
        {
            var world = new World();
            world.Give("iron_bar");
            world.Give("pliers");
            // With pliers given but not equipped, the bar cannot be taken into the hand.
            Assert.False(world.Equipment.EquipWithAnimation(world.Inventory.GetStack(world.Get<ItemSchemeSO>("iron_bar")), true));

            world = Smith(true, "iron_bar");
            var bar = world.Equipment.GetItemInSecondHand<BarItem>();
            Assert.True(bar.IsHeated);
            // A heated bar cannot be put away, and neither can the pliers that hold it.
            Assert.False(world.Equipment.UnEquipWithAnimation(world.Inventory.GetStack(bar)));
            Assert.False(world.Equipment.UnEquipWithAnimation(world.Inventory.GetStack(world.Equipment.GetItemInHand<ToolItem>())));
        }

        [Fact]
        public void AFullForgeRefusesABar()
        {
            var world = Smith(false, "iron_bar", "copper_bar", "iron_bar");
            // With two bars in, the forge refuses a third, and the third bar stays in the hand.
            PutInForge(world, "iron_bar");
            PutInForge(world, "copper_bar");

            Assert.True(world.Equipment.EquipWithAnimation(world.Inventory.GetStack(world.Get<ItemSchemeSO>("iron_bar")), true));
            Assert.False(world.Interact("forge_stage"));
            Assert.NotNull(world.Equipment.GetItemInSecondHand<BarItem>());
        }
    }
}
