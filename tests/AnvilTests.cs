/*
 * Drives the anvil on a World from ForgeTests.Smith with an iron bar, where the first argument
 * decides whether the bar is heated. One test forges through the panel: it opens the anvil, picks
 * the only listed scheme, presses craft, then raises the camera, VFX and animation events and
 * ticks one frame until processing ends. It then checks that the bar left both inventory and hand,
 * that one axe was added and that the quest is completed. The other tests check that a cold bar in
 * hand is refused, and that closing the panel keeps the heated bar and makes no axe.
 */
using System.Linq;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Presentation;
using ElleLia.VF.Production.Logic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class AnvilTests
    {
        [Fact]
        public void AHotBarIsForgedIntoAnAxeThroughThePanel()
        {
            var world = ForgeTests.Smith(true, "iron_bar");
            var bar = world.Equipment.GetItemInSecondHand<BarItem>();

            Assert.True(world.Interact("anvil"));
            Assert.True(world.Ui.GetPanel<AnvilUIController>().IsActive);
            // A click on the craft button now would do nothing, since Button.Click returns early
            // for a button that is not active and enabled.
            Assert.False(world.Get<Button>("anvil_view_info_btn_craft").isActiveAndEnabled);
            // Single fails the test unless exactly one scheme entry is listed for the bar.
            world.Get<GameObject>("anvil_view").GetComponentsInChildren<AnvilSchemeUI>().Single().Button.Click();
            Assert.Equal("Iron axe", world.Get<TMPro.TextMeshProUGUI>("anvil_view_info_header").text);
            world.Get<Button>("anvil_view_info_btn_craft").Click();
            var anvil = world.Element<AnvilStageManager>("anvil");
            Assert.True(anvil.IsProcessing);

            // Raised in the order the forge animations play out; the Tick between the action and
            // finish events lets each active MonoBehaviour's Update run once.
            world.User.RaiseCamerasBlended(false);
            world.User.RaiseVfxAnimationEvent();
            world.User.RaiseActionAnimationEnded();
            world.Tick(0.1f);
            world.User.RaiseFinishAnimationEnded();

            Assert.False(anvil.IsProcessing);
            // The bar is consumed from both the inventory and the second hand, and exactly one axe
            // is added.
            Assert.False(world.Inventory.HasItem(bar));
            Assert.Null(world.Equipment.GetItemInSecondHand());
            Assert.Equal(1, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("iron_axe")));
            Assert.Contains(world.Quests, x => x.name == "Forge an axe" && x.IsCompleted);
        }

        [Fact]
        public void AColdBarIsRefused()
        {
            var world = ForgeTests.Smith(false, "iron_bar");
            // Equipping has to succeed, so the false below is the anvil refusing a cold bar that
            // is in hand, not an empty hand.
            Assert.True(world.Equipment.EquipWithAnimation(world.Inventory.GetStack(world.Get<ItemSchemeSO>("iron_bar")), true));

            Assert.False(world.Interact("anvil"));
        }

        [Fact]
        public void OnlySchemesOfTheBarAreOfferedAndEscapeKeepsTheBar()
        {
            var world = ForgeTests.Smith(true, "iron_bar");

            Assert.True(world.Interact("anvil"));
            // Names of the schemes listed in the panel; only the axe scheme is expected for an
            // iron bar.
            var offered = world.Get<GameObject>("anvil_view").GetComponentsInChildren<AnvilSchemeUI>().Select(x => x.AnvilScheme.name);
            Assert.Equal(new[] { "Anvil axe" }, offered);

            // Closes the panel through the UI input layout's close action instead of a button.
            world.Scene.GetElement<ElleLia.Core.Input.Logic.IInputSceneManager>().UiInputLayout.ClosePanel.Perform();
            Assert.False(world.Ui.GetPanel<AnvilUIController>().IsActive);
            // After closing, the bar is still in the second hand and still heated, and no axe was
            // made.
            Assert.True(world.Equipment.GetItemInSecondHand<BarItem>().IsHeated);
            Assert.Equal(0, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("iron_axe")));
        }
    }
}
