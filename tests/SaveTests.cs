using System;
using System.IO;
using System.Linq;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Example;
using Xunit;

namespace ElleLia.VF.Production.Tests
{
    public class SaveTests
    {
        // What a player sees of a world: the items (a tool's durability and statistics, a waterskin's water), the hands, the
        // bars' heat, what lies in the world, the quests and the achievements.
        private static string[] State(World p_world) =>
            p_world.Inventory.ItemStacksLookup.Values.SelectMany(x => x.Values).Select(x => $"{x.Item.Name} x{x.Amount}{Details(x.Item)}").OrderBy(x => x)
                .Append($"hands {p_world.Equipment.GetItemInHand<Item>()?.Name} / {(p_world.Equipment.GetItemInSecondHand() as BarItem)?.Heat}")
                .Concat(p_world.Scene.GetElement<PickableSceneManager>().Pickables.Select(x => $"lying {x.Item.Name} x{x.Amount}{Details(x.Item)}"))
                .Concat(p_world.Quests.Select(x => $"{x.name}: {(x.IsCompleted ? "completed" : x.GetObjectiveText())}"))
                .Concat(p_world.Achievements.Select(x => $"{x.Scheme.name}: {x.IsUnlocked}"))
                .ToArray();

        private static string Details(Item p_item) => p_item switch
        {
            DurableEquippableItem durable => $" {durable.Durability}/{durable.MaxDurability} {string.Join(" ", durable.StatModifiers.SelectMany(x => x.Modifiers.Select(m => $"{x.StatID.Value:X}:{m.Value}")))}",
            BufferItem water => $" ({water.UsageValue})",
            _ => ""
        };

        [Fact]
        public void SavedGameLoadedIntoANewWorldFinishesAsTheUnsavedOne()
        {
            // save.json starts work at every station, saves, loads and plays on; without its save and load it is one game.
            var steps = Program.Steps(Path.Combine(AppContext.BaseDirectory, "scenarios", "save.json")).ToArray();
            var loaded = Program.Play(steps);
            // Dropping the save and load steps leaves the same game played without interruption.
            var unsaved = Program.Play(steps.Where(x => x.GetProperty("do").GetString() is not ("save" or "load")));

            // Compared element by element, so any difference in items, hands, pickables, quests or
            // achievements fails.
            Assert.Equal(State(unsaved), State(loaded));
            Assert.Contains("Leather x1", State(loaded));
            Assert.Contains("Empty waterskin x1", State(loaded));
            Assert.Contains("Copper ingot x1", State(loaded));
            Assert.True(loaded.Achievements.All(x => x.IsUnlocked));
        }
    }
}
