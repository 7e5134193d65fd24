/*
 * Covers the tanner's cauldron and the tanning rack through their UI panels. Element fetches one
 * element of a panel by index. For the cauldron, index 1 holds the main buttons and index 2 the
 * fuel popup. For the rack, index 1 holds the queue and the craft button, and index 3 the pelt
 * list. The cauldron path is: Cauldron enters and ends the start animation, AddFirewood confirms
 * one firewood, PutHide inserts a hide and plays the action animation, and time is ticked until
 * leather appears as a pickable. Leave performs the ClosePanel input, and Enter interacts again.
 */
using System.Linq;
using System.Reflection;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Production.Presentation;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class TanningTests
    {
        private static int Amount(World p_world, string p_scheme) => p_world.Inventory.GetItemAmount(p_world.Get<ItemSchemeSO>(p_scheme));

        /// <summary>
        /// The index is passed straight into PanelReferences.PanelElements, so its meaning depends
        /// on the panel's own element order.
        /// </summary>
        private static UiElement Element<TPanel>(World p_world, int p_index) where TPanel : ElleLia.Core.UI.Logic.PanelController =>
            p_world.Ui.GetPanel<TPanel>().PanelReferences.PanelElements[p_index];

        #region Tanner's cauldron

        // One game minute per second: a hide tans in 30 burning minutes, a firewood burns 60.
        private static World Cauldron()
        {
            var world = new World();
            world.Give("raw_hide");
            world.Give("firewood", 2);
            // The start animation is ended by hand, and only then is the cauldron panel expected
            // to be active.
            Assert.True(world.Interact("tanners_cauldron"));
            world.User.RaiseStartAnimationEnded();
            Assert.True(world.Ui.GetPanel<TannersCauldronUiPanelController>().IsActive);
            return world;
        }

        private static void AddFirewood(World p_world)
        {
            // The popup element is fetched before Select_Fuel_Button opens it. The Firewood row is
            // found among its runtime rows by name, its right arrow adds one unit, and Confirm
            // applies it.
            var popup = Element<TannersCauldronUiPanelController>(p_world, 2);
            Element<TannersCauldronUiPanelController>(p_world, 1).GetReference<Button>("Select_Fuel_Button").Click();
            popup.RuntimeElements.Select(x => x.GetComponent<TannersCauldronPopupFuelRefs>())
                .Single(x => x.ItemName.text == "Firewood").RightArrow.Click();
            popup.GetReference<Button>("Confirm_Button").Click();
        }

        // The hide goes in; the host plays the station's action animation, which unlocks the panel at its end.
        private static void PutHide(World p_world)
        {
            Element<TannersCauldronUiPanelController>(p_world, 1).GetReference<Button>("Raw_Hide").Click();
            // Ticking 1.1 seconds lets the action animation played here reach its end, which
            // unlocks the panel for the next steps.
            p_world.User.StageAnimatorManager.Play(p_world.Get<TannersCauldronConfigSO>("tc_config").AnimationAction);
            p_world.Tick(1.1f);
        }

        /// <summary>
        /// This returns null while no unpicked pickable exists. SingleOrDefault throws if more than
        /// one does.
        /// </summary>
        private static PickableObjectManager Leather(World p_world) =>
            p_world.Scene.GetElement<PickableSceneManager>().Pickables.SingleOrDefault(x => !x.IsPicked);

        [Fact]
        public void CauldronTansAHideIntoLeatherPickedUpFromTheWorld()
        {
            var world = Cauldron();
            AddFirewood(world);
            PutHide(world);
            // Confirming one firewood leaves one of the two given, and the hide is taken once it
            // is put in.
            Assert.Equal(1, Amount(world, "firewood"));
            Assert.Equal(0, Amount(world, "raw_hide"));

            // 31 seconds is past the 30 burning minutes a hide needs, so the leather is ready to
            // pick.
            world.Tick(31f);
            Assert.True(Leather(world).Pick(world.Player));
            Assert.Equal(1, Amount(world, "leather"));
            Assert.True(world.Quests.Single(x => x.name == "Tan a hide").IsCompleted);

            Leave(world);
            Assert.False(world.Ui.GetPanel<TannersCauldronUiPanelController>().IsActive);
            // Leaving closes the panel and clears the user's stage.
            Assert.Null(world.User.Stage);
        }

        [Fact]
        public void CauldronPausesWithoutFuel()
        {
            var world = Cauldron();
            PutHide(world);

            // Without fuel, 40 seconds yield no leather, yet the cauldron is still processing.
            world.Tick(40f);
            Assert.Null(Leather(world));
            Assert.True(world.Element<TannersCauldronStageManager>("tanners_cauldron").IsProcessing);

            AddFirewood(world);
            // After firewood is added, 31 seconds are again enough, so tanning needs fuel to
            // advance.
            world.Tick(31f);
            Assert.NotNull(Leather(world));
        }

        private static void Leave(World p_world) => p_world.Scene.GetElement<IInputSceneManager>().UiInputLayout.ClosePanel.Perform();

        private static void Enter(World p_world)
        {
            Assert.True(p_world.Interact("tanners_cauldron"));
            p_world.User.RaiseStartAnimationEnded();
        }

        // The quest counts no hide while it is disabled, and every hide of a cauldron it was left at, however often.
        [Fact]
        public void CauldronQuestFollowsTheCauldronOnlyWhileEnabled()
        {
            var world = Cauldron();
            var quest = world.Quests.Single(x => x.name == "Tan a hide");
            // The quest's private _amount is raised to 2 by reflection, and two more hides are
            // given for the extra runs.
            typeof(TannersCauldronQuestNode).GetField("_amount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(quest, 2);
            world.Give("raw_hide", 2);
            quest.Disable();
            AddFirewood(world);
            PutHide(world);
            world.Tick(31f);
            Assert.True(Leather(world).Pick(world.Player));
            // The hide tanned while the quest was disabled is not counted.
            Assert.EndsWith(": 0/2", quest.GetObjectiveText());

            quest.Enable();
            // This hide is put in and the player leaves, enters and leaves again while it tans. It
            // is still counted once, giving 1/2.
            PutHide(world);
            Leave(world);
            Enter(world);
            Leave(world);
            world.Tick(31f);
            Assert.True(Leather(world).Pick(world.Player));
            Assert.EndsWith(": 1/2", quest.GetObjectiveText());
            Enter(world);
            Leave(world);
            Enter(world);
            AddFirewood(world);
            // The third hide finishes while the panel is closed. The quest completes without its
            // leather being picked.
            PutHide(world);
            Leave(world);
            world.Tick(31f);
            Assert.True(quest.IsCompleted);
        }

        #endregion

        #region Tanning rack

        private static World Rack(int p_wolfPelts)
        {
            var world = new World();
            world.Give("wolf_pelt", p_wolfPelts);
            // Interacting with the rack opens its panel directly, with no start animation to end.
            Assert.True(world.Interact("tanning_rack"));
            Assert.True(world.Ui.GetPanel<TanningRackUIPanelController>().IsActive);
            return world;
        }

        // Rows of the list in the order of the config's schemes: wolf pelt, deer pelt.
        private static void ClickPelt(World p_world, int p_row) =>
            Element<TanningRackUIPanelController>(p_world, 3).RuntimeElements[p_row].GetComponent<Button>().Click();

        /// <summary>
        /// The queue length is the number of runtime rows in element 1.
        /// </summary>
        private static int Queued(World p_world) => Element<TanningRackUIPanelController>(p_world, 1).RuntimeElements.Count;

        private static void Craft(World p_world) =>
            Element<TanningRackUIPanelController>(p_world, 1).GetReference<Button>("Craft_Button").Click();

        [Fact]
        public void RackScrapesTheQueuedPeltsIntoTheirProducts()
        {
            var world = Rack(2);
            ClickPelt(world, 0);
            // Two clicks on the wolf row queue two pelts, one per pelt owned.
            ClickPelt(world, 0);
            Assert.Equal(2, Queued(world));

            Craft(world);
            world.Tick(3.1f);
            Assert.Equal(0, Amount(world, "wolf_pelt"));
            // Two wolf pelts yield 4 fur and 2 raw hides, that is two fur and one hide per pelt.
            // The panel closes and the stage clears once crafting ends.
            Assert.Equal(4, Amount(world, "fur"));
            Assert.Equal(2, Amount(world, "raw_hide"));
            Assert.True(world.Quests.Single(x => x.name == "Scrape a wolf pelt").IsCompleted);
            Assert.False(world.Ui.GetPanel<TanningRackUIPanelController>().IsActive);
            Assert.Null(world.User.Stage);
        }

        [Fact]
        public void RackRefusesAPeltThePlayerLacksAndEscapeCancelsWithNothingTaken()
        {
            var world = Rack(1);
            // The deer pelt row adds nothing because none is owned. A second click on the wolf row
            // adds nothing because only one wolf pelt is owned.
            ClickPelt(world, 1);
            Assert.Equal(0, Queued(world));
            ClickPelt(world, 0);
            ClickPelt(world, 0);
            Assert.Equal(1, Queued(world));

            Craft(world);
            world.Tick(1f);
            // Leaving one second into crafting cancels it. Three more seconds produce nothing, and
            // the pelt is still in the inventory.
            Leave(world);
            world.Tick(3f);
            Assert.Equal(1, Amount(world, "wolf_pelt"));
            Assert.Equal(0, Amount(world, "fur"));
            Assert.False(world.Ui.GetPanel<TanningRackUIPanelController>().IsActive);
            Assert.Null(world.User.Stage);
        }

        #endregion
    }
}
