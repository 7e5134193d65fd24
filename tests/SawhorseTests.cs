/*
 * Tests the sawhorse: a carried log is put on it with primary input and sawn with secondary input,
 * either piece by piece or all at once while held. Saw replays the animation events the player's
 * animations would raise, and it counts OnSaw calls during one stroke.
 */
using System.Linq;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Example;
using ElleLia.VF.Production.Logic;
using UnityEngine;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class SawhorseTests
    {
        [Fact]
        public void ALogPutOnTheSawhorseIsSawnPieceByPiece()
        {
            var world = new World();
            PutLog(world);

            Assert.False(world.LargeResources.IsCarrying);
            Assert.True(world.Get<GameObject>("sawhorse_log").activeSelf);
            // Strokes cut one piece, then two, three in all. Then the log is gone and a further
            // stroke is refused.
            Assert.Equal(1, Saw(world, false));
            Assert.Equal(2, Saw(world, false));
            Assert.False(world.Get<GameObject>("sawhorse_log").activeSelf);
            Assert.False(world.Interact("sawhorse", 1));
            Assert.True(world.Quests.Single(x => x.name == "Saw a log").IsCompleted);
            // The cut pieces lie in the world until picked up, giving three firewood.
            SmelterTests.PickAll(world);
            Assert.Equal(3, world.Inventory.GetItemAmount(world.Get<ItemSchemeSO>("firewood")));
        }

        [Fact]
        public void HoldingTheSawCutsAllPiecesAtOnce()
        {
            var world = new World();
            PutLog(world);

            // Held, one stroke cuts all three pieces.
            Assert.Equal(3, Saw(world, true));
            Assert.False(world.Get<GameObject>("sawhorse_log").activeSelf);
        }

        // Carries a log and puts it on the sawhorse (primary input).
        private static void PutLog(World p_world)
        {
            SawyerTests.Carry(p_world, "log_prefab");
            Assert.True(p_world.Interact("sawhorse", 0));
        }

        // One saw stroke (secondary input), as the player's animation events drive it: the pieces it cut.
        private static int Saw(World p_world, bool p_holding)
        {
            var sawhorse = p_world.Element<SawhorseStageManager>("sawhorse");
            int cut = 0;
            void Count() => cut++;
            // The counter is unsubscribed after the stroke, so each call counts only its own cuts.
            sawhorse.OnSaw += Count;
            Assert.True(p_world.Interact("sawhorse", 1, p_holding));
            Assert.True(p_world.Get<GameObject>("sawhorse_saw").activeSelf);
            // The events are raised in this order, and the saw is shown during the stroke and
            // hidden once the action animation ends.
            p_world.User.RaiseVfxAnimationEvent();
            p_world.User.RaiseActionEvent();
            p_world.User.RaiseVfxAnimationEvent();
            p_world.User.RaiseActionAnimationEnded();
            sawhorse.OnSaw -= Count;
            Assert.False(p_world.Get<GameObject>("sawhorse_saw").activeSelf);
            return cut;
        }
    }
}
