/*
 * Drives the sawyer station end to end through World: a large resource is carried, put on the
 * belt, the reel is started, the start animation is ended by hand, time is ticked, and the shelf
 * is emptied. Saw wraps that sequence and returns how many pieces the shelf gave; Carry, which is
 * internal so other test classes can reuse it, spawns a prefab and puts it in the player's hands.
 * The cases cover the plain output, an extra amount set through the production scene manager,
 * refusal of an unfitting log and of the reel while the shelf is full, and a belt state restored
 * from a save.
 */
using System.Linq;
using System.Reflection;
using ElleLia.VF.Items.Data;
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class SawyerTests
    {
        [Fact]
        public void ALogOnTheBeltIsSawnIntoPlanksCollectedOneByOneFromTheShelf()
        {
            var world = new World();

            // Two successful shelf interactions mean two planks. The last plank is never dropped
            // by Saw, so the player is still carrying it when the next lines check it.
            Assert.Equal(2, Saw(world, "log_prefab"));
            Assert.True(world.LargeResources.IsCarrying);
            Assert.Equal("Plank", world.LargeResources.CurrentType.Name);
            Assert.True(world.Quests.Single(x => x.name == "Saw planks").IsCompleted);
        }

        [Fact]
        public void TheSawyerBonusOfAnotherSystemAddsPlanks()
        {
            var world = new World();
            // The bonus object's private _resourceType and _amount fields are filled by
            // reflection, and the object is then handed to the scene manager as the sawyer output
            // amount.
            var bonus = new SawyerStationReferenceAmount();
            typeof(SawyerStationReferenceAmount).GetField("_resourceType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bonus, world.Get<LargeResourceTypeSO>("plank_type"));
            typeof(SawyerStationReferenceAmount).GetField("_amount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bonus, 1);
            world.Scene.GetElement<IProductionSceneManager>().SetSawyerOutputAmount(bonus);

            // The plain run gave 2, so the expected 3 here is 2 plus the bonus amount of 1.
            Assert.Equal(3, Saw(world, "log_prefab"));
        }

        [Fact]
        public void AWrongLogIsRefusedAndSoIsTheReelWhileTheShelfIsFull()
        {
            var world = new World();
            Carry(world, "oak_log_prefab");

            // In the default mode the oak log is refused and the notification says why. After the
            // gearbox switches the mode to Beam, the same log is accepted.
            Assert.False(world.Interact("sawyer_belt"));
            Assert.Equal("This log does not fit the saw", world.Notifications.Printed.Last().Text);
            Assert.True(world.Interact("sawyer_gearbox"));
            Assert.Equal("Sawyer mode: Beam", world.Notifications.Printed.Last().Text);
            Assert.True(world.Interact("sawyer_belt"));
            Assert.True(world.Interact("sawyer_reel"));
            world.User.RaiseStartAnimationEnded();
            world.Tick(2.1f);
            // A second log goes on the belt while the beam from the first run still sits on the
            // shelf, which is why the reel is refused next.
            Carry(world, "log_prefab");
            Assert.True(world.Interact("sawyer_belt"));

            Assert.False(world.Interact("sawyer_reel"));
            Assert.Equal("Empty the shelf first", world.Notifications.Printed.Last().Text);
            Assert.True(world.Interact("sawyer_shelf"));
            // Taking from the shelf in Beam mode adds one beam_item to the inventory. The player
            // does not carry it as a large resource.
            Assert.Equal(1, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("beam_item")));
            Assert.True(world.Interact("sawyer_reel"));
        }

        [Fact]
        public void ALogLeftOnTheBeltIsStillSawnAfterASaveIsLoaded()
        {
            var world = new World();
            Carry(world, "log_prefab");
            Assert.True(world.Interact("sawyer_belt"));
            // Only the belt's state is saved. The register is then loaded into a fresh World's
            // belt, so the reel runs there without any log being carried.
            var register = world.Project.GetElement<SaveProjectManager>().Save(world.Element<SawyerBeltStageManager>("sawyer_belt"));

            var loaded = new World();
            loaded.Project.GetElement<SaveProjectManager>().Load(loaded.Element<SawyerBeltStageManager>("sawyer_belt"), register);
            Assert.True(loaded.Interact("sawyer_reel"));
            loaded.User.RaiseStartAnimationEnded();
            loaded.Tick(2.1f);
            Assert.True(loaded.Interact("sawyer_shelf"));
            Assert.Equal("Plank", loaded.LargeResources.CurrentType.Name);
        }

        // Carries the log onto the belt, runs it and takes everything from the shelf (putting each plank down): the amount taken.
        private static int Saw(World p_world, string p_logPrefab)
        {
            Carry(p_world, p_logPrefab);
            Assert.True(p_world.Interact("sawyer_belt"));
            Assert.False(p_world.LargeResources.IsCarrying);
            Assert.True(p_world.Interact("sawyer_reel"));
            p_world.User.RaiseStartAnimationEnded();
            // 2.1 seconds of ticks is enough for a run to put its output on the shelf, and every
            // sawing case here relies on that.
            p_world.Tick(2.1f);

            int taken = 0;
            while (p_world.Interact("sawyer_shelf"))
            {
                taken++;
                // Each successful take puts a piece in the player's hands. It is dropped only
                // while the shelf can still be selected, which frees the hands for the next take
                // and leaves the final piece carried.
                if (p_world.Element<SawyerShelfStageManager>("sawyer_shelf").CanBeSelected)
                {
                    p_world.LargeResources.DropAllResources();
                }
            }

            return taken;
        }

        // The player takes up a new large resource of the prefab.
        internal static void Carry(World p_world, string p_prefab)
        {
            // The log is instantiated in the scene from the named prefab. TakeResource must
            // succeed, or the helper fails the test.
            var log = p_world.Scene.InstantiatePrefabForManager<ILargeResourceInteractableManager>(p_world.Get<GameObject>(p_prefab));
            Assert.True(p_world.LargeResources.TakeResource(log));
        }
    }
}
