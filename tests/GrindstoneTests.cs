/*
 * Checks grindstone sharpening. The player path goes through the view's summary and upgrade
 * button, and the work finishes only when the action animation ends. The tests also check which
 * tools the view lists and that an AI villager sharpens within one interaction. Damage sums every
 * modifier value on the tool's stat modifiers for the one stat ID it filters on.
 */
using System.Linq;
using ElleLia.Core.Statistics.Data;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Production.Presentation;
using ElleLia.VF.Settlement.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class GrindstoneTests
    {
        private static float Damage(ToolItem p_tool) =>
            p_tool.StatModifiers.Where(x => x.StatID.Value == 0x3001A).SelectMany(x => x.Modifiers).Sum(x => x.Value);

        [Fact]
        public void TheChosenToolIsSharpenedWhenTheActionAnimationEnds()
        {
            var world = new World();
            world.Give("iron_axe");
            var axe = (ToolItem)world.Inventory.GetStack(world.Get<ItemSchemeSO>("iron_axe")).Item;

            Assert.True(world.Interact("grindstone"));
            // The summary shows before and after values: damage 20 to 25, durability 100 to 120.
            Assert.Equal("20 -> 25", world.Get<TextMeshProUGUI>("grindstone_view_summary_damage").text);
            Assert.Equal("100 -> 120", world.Get<TextMeshProUGUI>("grindstone_view_summary_durability").text);
            // Pressing upgrade alone changes nothing yet; the bonus waits for the animation end.
            world.Get<Button>("grindstone_view_summary_btn_upgrade").Click();
            Assert.Equal(20f, Damage(axe));

            // The animation end plus one tick finish the work and free the grindstone.
            world.User.RaiseActionAnimationEnded();
            world.Tick(0.1f);

            Assert.False(world.Element<GrindstoneStageManager>("grindstone").IsProcessing);
            Assert.True(axe.IsSharpened);
            Assert.Equal(25f, Damage(axe));
            Assert.Equal(120, axe.MaxDurability);
            Assert.Contains(world.Quests, x => x.name == "Sharpen an axe" && x.IsCompleted);

            // Sharpened again: no second bonus, as the summary says.
            Assert.True(world.Interact("grindstone"));
            // The axe's list entry is chosen again, and the summary now offers +0.
            world.Get<GameObject>("grindstone_view").GetComponentInChildren<GrindstoneUiScheme>().Button.Click();
            Assert.Equal("(+0)", world.Get<TextMeshProUGUI>("grindstone_view_summary_damage_modifier").text);
            world.Get<Button>("grindstone_view_summary_btn_upgrade").Click();
            world.User.RaiseActionAnimationEnded();
            world.Tick(0.1f);
            Assert.Equal(25f, Damage(axe));
            Assert.Equal(120, axe.MaxDurability);
        }

        [Fact]
        public void OnlyToolsOfTheAllowedCategoriesAreListed()
        {
            var world = new World();
            world.Give("iron_axe");
            world.Give("pliers");
            world.Give("iron_bar");

            Assert.True(world.Interact("grindstone"));

            // Of the axe, the pliers and the bar, only the axe is listed.
            var listed = world.Get<GameObject>("grindstone_view").GetComponentsInChildren<GrindstoneUiScheme>().Select(x => x.Name.text);
            Assert.Equal(new[] { "Iron axe" }, listed);
        }

        [Fact]
        public void AnAiWorkerSharpensAtOnce()
        {
            var world = new World();
            var worker = world.Villager;
            // The axe goes straight into the worker's own inventory, not the player's.
            worker.GetElement<IInventoryObjectManager>().Add(world.Get<ItemSchemeSO>("iron_axe"), "");
            var axe = (ToolItem)worker.GetElement<IInventoryObjectManager>().GetStack(world.Get<ItemSchemeSO>("iron_axe")).Item;

            // The worker interacts with the stage manager directly. The axe is sharpened during
            // the call with no ticks, and the worker is left with no stage.
            Assert.True(worker.GetElement<InteractionObjectManager>().Interact(world.Element<GrindstoneStageManager>("grindstone")));

            Assert.True(axe.IsSharpened);
            Assert.Equal(25f, Damage(axe));
            Assert.Null(worker.GetElement<IWorkStationUserObjectManager>().Stage);
        }
    }
}
