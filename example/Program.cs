/*
 * Runs a scripted play session from the command line and prints the game state as it goes. Main
 * takes one scenario path and hands its steps to Play, which walks them in order against one
 * World. Play handles "save" and "load" itself, swapping in a freshly built world on load, and
 * sends every other step to Run, which picks an action by the step's "do" text. After each step,
 * Play echoes only the notifications that step added and then, unless the step is quiet, calls
 * Print to dump the inventory, hands, stations, quests and achievements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Forge.Logic;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Tutorial.Notes.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Example
{
    /// <summary>
    /// The start: builds the world from the game data and plays a scenario file, the player's inputs in order,
    /// printing after each step what the player holds, the stations' stages and the quests' and achievements' progress.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] p_args)
        {
            // A scenario path is required and nothing else is accepted; any other argument count
            // prints the usage to standard error and exits with code 2.
            if (p_args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- example/scenarios/all.json");
                return 2;
            }

            // Steps returns a lazy sequence, so included scenario files are read and parsed only
            // when Play reaches them.
            Play(Steps(p_args[0]));
            return 0;
        }

        /// <summary>Plays the steps in a new world, printing after each; the world they end in (a loaded one after "load").</summary>
        public static World Play(IEnumerable<JsonElement> p_steps)
        {
            var world = new World();
            // Stays null until a "save" step runs, and that value is what a "load" step hands to
            // World.Load.
            Dictionary<string, SaveRegister> save = null;
            // Counts the notifications already echoed, so each step prints only its own. For
            // example, with 3 printed before and 2 added by the step, Skip(3) prints those 2 and
            // the count becomes 5.
            int notifications = 0;
            foreach (var step in p_steps)
            {
                Console.WriteLine($"> {step.GetRawText()}");
                // Save and load never go through Run, so they are never reported as refused; a
                // step without "do" throws from GetProperty.
                if (step.GetProperty("do").GetString() == "save")
                {
                    save = world.Save();
                }
                else if (step.GetProperty("do").GetString() == "load")
                {
                    // A loaded game: a new world from the data, then the saved registers.
                    world.Unload();
                    world = new World();
                    world.Load(save);
                    // The rebuilt world has a notification manager of its own, so the echo count
                    // starts again from zero.
                    notifications = 0;
                }
                else if (!Run(world, step))
                {
                    Console.WriteLine("  (refused)");
                }

                foreach (var notification in world.Notifications.Printed.Skip(notifications))
                {
                    Console.WriteLine($"  notification: {notification.Text}");
                }

                notifications = world.Notifications.Printed.Count;
                // Printing is the default: only a step with "quiet": true skips it, and a "quiet"
                // that is not a JSON boolean throws.
                if (!step.TryGetProperty("quiet", out var quiet) || !quiet.GetBoolean())
                {
                    Print(world);
                }
            }

            return world;
        }

        // A scenario's steps, or those of the scenarios it includes, in order.
        public static IEnumerable<JsonElement> Steps(string p_path)
        {
            // Scenario files may contain comments and trailing commas.
            var scenario = JsonDocument.Parse(File.ReadAllText(p_path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
            if (scenario.TryGetProperty("include", out var includes))
            {
                // An include path is resolved against the directory of the file that names it, and
                // includes can nest. A file with "include" contributes only its included steps,
                // and its own "steps" are ignored.
                return includes.EnumerateArray().SelectMany(x => Steps(Path.Combine(Path.GetDirectoryName(p_path), x.GetString())));
            }

            return scenario.GetProperty("steps").EnumerateArray();
        }

        /// <summary>
        /// Returns false when the game turns the action down, which Play prints as refused; an
        /// unknown "do" throws InvalidDataException.
        /// </summary>
        public static bool Run(World p_world, JsonElement p_step)
        {
            // Text gives null for an absent property and Number gives the default; a present value
            // of the wrong JSON kind throws.
            string Text(string p_name) => p_step.TryGetProperty(p_name, out var value) ? value.GetString() : null;
            int Number(string p_name, int p_default) => p_step.TryGetProperty(p_name, out var value) ? value.GetInt32() : p_default;

            switch (Text("do"))
            {
                case "give":
                    return p_world.Give(Text("item"), Number("amount", 1));
                case "equip":
                    // The second hand is used only when "hand" is "second"; any other value, or
                    // none, equips the first hand.
                    return p_world.Equipment.EquipWithAnimation(p_world.Inventory.GetStack(p_world.Get<ItemSchemeSO>(Text("item"))), Text("hand") == "second");
                case "unequip":
                    return p_world.Equipment.UnEquipWithAnimation(p_world.Inventory.GetStack(p_world.Get<ItemSchemeSO>(Text("item"))));
                case "interact":
                    // "holding" defaults to false, which means a press rather than a held input.
                    return p_world.Interact(Text("target"), Number("command", 0), p_step.TryGetProperty("holding", out var holding) && holding.GetBoolean());
                case "animation":
                    var user = p_world.User;
                    // Maps an event name to the matching raise call on the player's work-station
                    // user; "cameras-blended" always passes false, and an unknown name throws
                    // before anything is raised.
                    Action raise = Text("event") switch
                    {
                        "start-ended" => user.RaiseStartAnimationEnded,
                        "action" => user.RaiseActionEvent,
                        "vfx" => user.RaiseVfxAnimationEvent,
                        "action-ended" => user.RaiseActionAnimationEnded,
                        "finish-ended" => user.RaiseFinishAnimationEnded,
                        "cameras-blended" => () => user.RaiseCamerasBlended(false),
                        "play" => () => user.StageAnimatorManager.Play(p_world.Get<AnimationDataSO>(Text("animation"))),
                        _ => throw new InvalidDataException($"unknown animation event {Text("event")}")
                    };
                    raise();
                    return true;
                case "click":
                    // Among the view's transforms, keeps objects with the given name that carry a
                    // Button or a click handler, and takes the "index"-th match (the first by
                    // default); too few matches give null, which is refused.
                    var target = p_world.Get<GameObject>(Text("view")).GetComponentsInChildren<Transform>()
                        .Select(x => x.gameObject)
                        .Where(x => x.name == Text("name") && (x.GetComponent<Button>() != null || x.GetComponent<IPointerClickHandler>() != null))
                        .ElementAtOrDefault(Number("index", 0));
                    if (target == null)
                    {
                        return false;
                    }

                    var button = target.GetComponent<Button>();
                    // A Button that is inactive or not interactable refuses the click, so none of
                    // the object's click handlers run.
                    if (button != null && (!button.isActiveAndEnabled || !button.IsInteractable()))
                    {
                        return false;
                    }

                    // The Button's click runs first, then every IPointerClickHandler on the object
                    // gets the same pointer event.
                    button?.Click();
                    // The pointer event is a right click only for "button": "right"; otherwise it
                    // is a left click.
                    var pointer = new PointerEventData(EventSystem.current) { button = Text("button") == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
                    foreach (var handler in target.GetComponents<IPointerClickHandler>())
                    {
                        // As the EventSystem does: an exception thrown by a click's handler is logged and the game goes on.
                        try
                        {
                            handler.OnPointerClick(pointer);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }

                    return true;
                case "call":
                    // A method that the view's event trigger calls in the game (e.g. on pointer enter).
                    var element = p_world.Get<GameObject>(Text("view")).GetComponentsInChildren<Transform>()
                        .Select(x => x.gameObject).Where(x => x.name == Text("name")).ElementAtOrDefault(Number("index", 0));
                    // Type.GetMethod with a name finds only public methods. The first
                    // MonoBehaviour with a parameterless method of that name is invoked, and a
                    // missing element or method returns false.
                    var component = element?.GetComponents<MonoBehaviour>().FirstOrDefault(x => x.GetType().GetMethod(Text("method"), Type.EmptyTypes) != null);
                    component?.GetType().GetMethod(Text("method"), Type.EmptyTypes).Invoke(component, null);
                    return component != null;
                case "drop":
                    p_world.LargeResources.DropAllResources();
                    return true;
                case "use":
                    // A stage the player works without selecting it (the bellows' pump).
                    p_world.Element<WorkStationStageManager>(Text("target")).Process();
                    return true;
                case "eat":
                    // The game's use input: the player uses (eats) an item of the inventory.
                    var food = p_world.Inventory.GetStack(p_world.Get<ItemSchemeSO>(Text("item")))?.Item as UsableItem;
                    return food != null && p_world.Player.GetElement<ItemUsageObjectManager>().Use(food);
                case "radial":
                    var radial = p_world.Ui.GetPanel<ConstructionUIController>();
                    radial.ShowHidePanel(true);
                    // Opens the construction panel and selects an element of its current group by
                    // "index", which defaults to the first.
                    radial.SelectElement(radial.CurrentGroup.Elements[Number("index", 0)]);
                    return true;
                case "storage":
                    // A settlement storage holding the items; the stations draw from storages too.
                    var storage = p_world.Scene.AddObject(new GameObject("Storage", typeof(StorageHostInstaller)));
                    p_world.Scene.GetElement<StorageSceneManager>().AddStorage(storage);
                    return storage.GetElement<IInventoryObjectManager>().Add(p_world.Get<ItemSchemeSO>(Text("item")), "", Number("amount", 1));
                case "close":
                    p_world.Scene.GetElement<IInputSceneManager>().UiInputLayout.ClosePanel.Perform();
                    return true;
                case "tick":
                    // World.Tick runs frames of 0.1 s, ceil((seconds - 0.0001) / 0.1) of them. For
                    // example, 1 second gives 10 frames and 0.05 gives 1.
                    p_world.Tick((float)p_step.GetProperty("seconds").GetDouble());
                    return true;
                case "pick":
                    // Picks the first pickable not yet picked; when every pickable is picked, the
                    // step is refused.
                    var pickable = p_world.Scene.GetElement<PickableSceneManager>().Pickables.FirstOrDefault(x => !x.IsPicked);
                    return pickable != null && pickable.Pick(p_world.Player);
                case "carry":
                    // The prefab is instantiated into the scene before the player takes it, so a
                    // refused take leaves the new resource in the scene.
                    var resource = p_world.Scene.InstantiatePrefabForManager<ILargeResourceInteractableManager>(p_world.Get<GameObject>(Text("prefab")));
                    return p_world.LargeResources.TakeResource(resource);
                default:
                    throw new InvalidDataException($"unknown step {Text("do")}");
            }
        }

        public static void Print(World p_world)
        {
            // Only stacks with a positive amount are listed. The query is lazy, so the tool and
            // cloth loops below read the inventory again.
            var stacks = p_world.Inventory.ItemStacksLookup.Values.SelectMany(x => x.Values).Where(x => x.Amount > 0);
            Console.WriteLine($"  inventory: {string.Join(", ", stacks.Select(x => $"{x.Item.Name} x{x.Amount}"))}");
            var hand = p_world.Equipment.GetItemInHand<Item>();
            var secondHand = p_world.Equipment.GetItemInSecondHand();
            // An empty hand prints "-", and a carried large resource is appended with its type's
            // name.
            Console.WriteLine($"  hands: {hand?.Name ?? "-"} / {secondHand?.Name ?? "-"}{(p_world.LargeResources.IsCarrying ? $", carrying {p_world.LargeResources.CurrentType.Name}" : "")}");
            if (p_world.Player.GetElement<MovementPlayerManager>().IsFrozen)
            {
                Console.WriteLine("  the player is held at a station");
            }

            foreach (var note in p_world.Scene.GetElement<TutorialNotesSceneManager>().ShownNotes)
            {
                Console.WriteLine($"  tutorial note: {note.name}");
            }

            // The null-conditional comparison is false for null modifiers, so only tools with at
            // least one modifier are listed.
            foreach (var tool in stacks.Select(x => x.Item).OfType<ToolItem>().Where(x => x.StatModifiers?.Length > 0))
            {
                // The printed damage is the sum of every modifier value under stat id 0x3001A.
                float damage = tool.StatModifiers.Where(x => x.StatID.Value == 0x3001A).SelectMany(x => x.Modifiers).Sum(x => x.Value);
                Console.WriteLine($"  tool: {tool.Name} damage {damage:0.#}, durability {tool.Durability:0.#}/{tool.MaxDurability}{(tool.IsSharpened ? ", sharpened" : "")}");
            }

            foreach (var cloth in stacks.Select(x => x.Item).OfType<ClothItem>())
            {
                // Stat ids print in hex. Percent modifiers print as "+value%" and flat ones as the
                // bare value, with at most one decimal (12.34 prints 12.3, 5 prints 5).
                var statistics = cloth.StatModifiers.Select(x => $"0x{x.StatID.Value:X}: {string.Join(" ", x.Modifiers.Select(m => m.IsPercent ? $"+{m.Value:0.#}%" : $"{m.Value:0.#}"))}");
                Console.WriteLine($"  cloth: {cloth.Name} durability {cloth.Durability:0.#}/{cloth.MaxDurability}, statistics {string.Join(", ", statistics)}");
            }

            // Objects without a forge bar manager give null and are skipped, as are slots holding
            // no bar. A heat of 0.75 prints as 75 percent.
            foreach (var slot in p_world.Scene.Objects.Select(x => x.GetElement<IForgeStageBarManager>()).Where(x => x?.Bar != null))
            {
                Console.WriteLine($"  forge slot: {slot.Bar.Name} at {slot.Bar.Heat:P0} heat");
            }

            if (secondHand is BarItem bar)
            {
                Console.WriteLine($"  bar in hand at {bar.Heat:P0} heat{(bar.IsCooling ? ", cooling" : "")}");
            }

            // Lists only fuelable stages that hold fuel. The slot shows "-" when empty, and the
            // burning part appears only while the fuel value is above zero.
            foreach (var stage in p_world.Scene.GetElement<WorkStationsSceneManager>().GetStages<IWorkStationStageFuelable>().Where(x => x.FuelController.HasFuel()))
            {
                var fuel = stage.FuelController;
                Console.WriteLine($"  fuel in {((IWorkStationStageManager)stage).InteractableName}: {(fuel.FuelSlot.IsEmpty ? "-" : $"{fuel.FuelSlot.Resource.ItemScheme.Data.Name} x{fuel.FuelSlot.Amount}")}{(fuel.GetFuelValue() > 0f ? $", burning ({fuel.GetFuelValue():P0} of a load left)" : "")}");
            }

            // Stages currently processing are named by their runtime type.
            foreach (var stage in p_world.Scene.GetElement<WorkStationsSceneManager>().GetStages<IWorkStationStageManager>().Where(x => x.IsProcessing))
            {
                Console.WriteLine($"  working: {stage.GetType().Name}");
            }

            foreach (var quest in p_world.Quests)
            {
                // A finished quest prints "completed"; any other prints its current objective
                // text.
                Console.WriteLine($"  quest {quest.name}: {(quest.IsCompleted ? "completed" : quest.GetObjectiveText())}");
            }

            foreach (var achievement in p_world.Achievements)
            {
                Console.WriteLine($"  achievement {achievement.Scheme.name}: {(achievement.IsUnlocked ? "unlocked" : "locked")}");
            }
        }
    }
}
