/*
 * Drives the workbench: schemes are queued by hovering and clicking their rows, the craft button
 * starts the queue, and the ProductionCraft input action cancels it. A storage host registered
 * with StorageSceneManager supplies wood alongside the player's inventory. A tools durability
 * modifier is supplied through a handler on IProductionSceneManager. Queue is internal so the tool
 * assembly cases can queue a workbench scheme.
 */
using System.Linq;
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Production.Workbench.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class WorkbenchTests
    {
        [Fact]
        public void QueuedSchemesAreCraftedFromStorageFirstWithTheDurabilityModifier()
        {
            var world = new World();
            // The storage object is added to the scene and registered with the storage manager
            // before its inventory gets 3 wood, so the workbench can draw on it.
            var storage = world.Scene.AddObject(new GameObject("Storage", typeof(StorageHostInstaller)));
            world.Scene.GetElement<StorageSceneManager>().AddStorage(storage);
            storage.GetElement<IInventoryObjectManager>().Add(world.Get<ItemSchemeSO>("wood"), "", 3);
            world.Give("wood", 5);
            world.Give("leather_strip", 1);
            world.Scene.GetElement<IProductionSceneManager>().OnGetToolsDurabilityModifier += () => 0.5f;

            Assert.True(world.Interact("workbench"));
            Queue(world, "wb_scheme_handle");
            Queue(world, "wb_scheme_club");
            var craft = world.Get<Button>("wb_craft_button");
            var stage = world.Element<WorkbenchStageManager>("workbench");

            craft.Click();
            Assert.True(stage.IsProcessing);
            // The craft key again cancels (the button stays disabled while crafting: the left panel is hidden before the handler that enables it again is added to its OnSetActive).
            world.Scene.GetElement<IInputSceneManager>().UiInputLayout.ProductionCraft.Perform();
            Assert.False(stage.IsProcessing);
            // Cancelling takes nothing: the player still has all 5 wood.
            Assert.Equal(5, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("wood")));

            Queue(world, "wb_scheme_handle");
            Queue(world, "wb_scheme_club");
            craft.Click();
            // With two schemes queued, crafting is still running at 3 seconds and has ended by
            // 4.5.
            world.Tick(3f);
            Assert.True(stage.IsProcessing);
            world.Tick(1.5f);

            Assert.False(stage.IsProcessing);
            // Wood went from 3 to 1 in storage and from 5 to 2 for the player, 5 used in all.
            Assert.Equal(1, storage.GetElement<IInventoryObjectManager>().GetItemAmount(world.Get<ItemSchemeSO>("wood")));
            Assert.Equal(2, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("wood")));
            Assert.Equal(1, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("tool_handle")));
            var club = (ToolItem)world.Inventory.GetStack(world.Get<ItemSchemeSO>("wooden_club")).Item;
            // The club's durability carries the 0.5 tools durability modifier.
            Assert.Equal(150, club.MaxDurability);
            Assert.True(world.Quests.Single(x => x.name == "Make a tool handle").IsCompleted);
        }

        [Fact]
        public void WithoutMaterialsNothingIsQueuedOrCrafted()
        {
            var world = new World();
            world.Give("wood", 1);

            Assert.True(world.Interact("workbench"));
            Queue(world, "wb_scheme_handle");
            // With one wood the handle scheme is not queued, so the click and 3 seconds of ticks
            // craft nothing and leave the wood in place.
            world.Get<Button>("wb_craft_button").Click();
            world.Tick(3f);

            Assert.False(world.Element<WorkbenchStageManager>("workbench").IsProcessing);
            Assert.Equal(1, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("wood")));
            Assert.Equal(0, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("tool_handle")));
        }

        // Hover the scheme's row in the list, then click it into the summary queue.
        internal static void Queue(World p_world, string p_schemeId)
        {
            // The row is matched by its scheme. It is notified of the mouse over before the click,
            // and the click carries the current event system.
            var row = p_world.Get<GameObject>("wb_left").GetComponentsInChildren<WorkbenchUIScheme>()
                .Single(x => x.Scheme == p_world.Get<WorkStationItemSchemeSO>(p_schemeId));
            row.NotifyOnMouseOver();
            row.OnPointerClick(new PointerEventData(EventSystem.current));
        }
    }
}
