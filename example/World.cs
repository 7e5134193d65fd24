using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Save.Data;
using ElleLia.VF.Achievements.Data;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Notification.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Tutorial.Notes.Logic;
using UnityEngine;
using UnityEngine.Analytics;
using Zenject;

namespace ElleLia.VF.Production.Example
{
    /// <summary>
    /// The host's part, that Unity and Zenject play in the game: loads the data, runs the Zenject installers,
    /// creates the project, scene and object containers with their installers, initializes them and ticks the frames.
    /// </summary>
    public class World
    {
        /// <summary>
        /// The rate handed to the date-time manager. The kilns' finish minutes are counted on this
        /// game clock.
        /// </summary>
        public const float MINUTES_PER_SECOND = 1f;

        public AssetDataLoader Data { get; } = new AssetDataLoader();
        public ProjectContainer Project { get; }
        public SceneContainer Scene { get; }
        public ObjectContainer Player { get; }
        public ObjectContainer Villager { get; }
        public List<QuestNode> Quests { get; } = new List<QuestNode>();
        public List<AchievementController> Achievements { get; } = new List<AchievementController>();

        public InventoryPlayerManager Inventory => Player.GetElement<InventoryPlayerManager>();
        public EquipmentPlayerManager Equipment => Player.GetElement<EquipmentPlayerManager>();
        public InteractionPlayerManager Interaction => Player.GetElement<InteractionPlayerManager>();
        public WorkStationUserPlayerManager User => Player.GetElement<WorkStationUserPlayerManager>();
        public LargeResourceObjectManager LargeResources => Player.GetElement<LargeResourceObjectManager>();
        public NotificationSceneManager Notifications => Scene.GetElement<NotificationSceneManager>();
        public UiSceneManager Ui => Scene.GetElement<UiSceneManager>();

        /// <summary>Loads every data file of src/Data (or those given) and builds the scene from them.</summary>
        public World(params string[] p_dataFiles)
        {
            // The game's assembly is loaded before its types are looked up by name.
            _ = typeof(ElleLia.VF.Production.Logic.ProductionSceneManager).Assembly;
            // Files are loaded in name order so every run builds the same world; files passed in
            // are kept in the order given.
            Data.Load(p_dataFiles.Length > 0 ? p_dataFiles : Directory.GetFiles(DataFolder, "*.json").OrderBy(x => x).ToArray());
            // Unity's Localization loads the string tables at the start: a file of Data/Localization is a table (key: text).
            foreach (var table in Directory.GetFiles(Path.Combine(DataFolder, "Localization"), "*.json"))
            {
                // The table's name is its file name without the extension.
                LocalizationManager.LoadTable(Path.GetFileNameWithoutExtension(table), JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(table)));
            }

            // Databases are merged before the project container is built, so it gets one database
            // of each type.
            Project = new ProjectContainer(MergeDatabases());
            new CoroutinesProjectManager(Project);
            // With no such asset in the data, null is passed.
            new AnimationProjectManager(Project, Data.GetAll<AnimationEventDefinitionSO>().FirstOrDefault());
            new SaveProjectManager(Project, Data.GetAll<SaveElementsDatabaseSO>().FirstOrDefault());

            var diContainer = new DiContainer();
            Scene = new SceneContainer(Project, diContainer);
            new DateTimeSceneManager(Scene, MINUTES_PER_SECOND);
            new TimeSceneManager(Scene);
            new NotificationSceneManager(Scene);
            new SceneAudioManager(Scene);
            new TutorialNotesSceneManager(Scene);
            new InputSceneManager(Scene);
            new InteractionSceneManager(Scene, Data.GetAll<InteractionSceneConfigSO>().FirstOrDefault());
            new StorageSceneManager(Scene);
            new PickableSceneManager(Scene);
            new WorkStationsSceneManager(Scene);
            foreach (var installer in Data.GetAll<ScriptableObjectInstaller>())
            {
                // Installers run after the scene managers above exist, and their roots are
                // resolved before inputs and objects are added.
                diContainer.Install(installer);
            }

            diContainer.ResolveRoots();
            AddInputControllers();

            Player = Scene.AddObject(CreatePlayer());
            // Set right after the player's container is added, before the villager, the UI and the
            // scene objects.
            Project.Player = Player;
            Villager = Scene.AddObject(CreateVillager());
            // Panels come only from active root objects that carry PanelReferences.
            new UiSceneManager(Scene, Data.RootObjects.Where(x => x.activeSelf).Select(x => x.GetComponent<PanelReferences>()).Where(x => x != null));
            // Inactive roots and everything under them get no container.
            foreach (var root in Data.RootObjects.Where(x => x.activeSelf))
            {
                AddObjects(root);
            }

            foreach (var quest in Data.GetAll<QuestNode>())
            {
                // Quests are initialized with the player and enabled before the scene initializes.
                quest.Initialize(Player);
                quest.Enable();
                Quests.Add(quest);
            }

            foreach (var scheme in Data.GetAll<AchievementSchemeSO>())
            {
                var controller = scheme.CreateController(Scene);
                controller.Initialize();
                Achievements.Add(controller);
            }

            Scene.Initialize();
            // Achievement events are attached only after Scene.Initialize.
            foreach (var achievement in Achievements)
            {
                achievement.AttachEvents();
            }
        }

        /// <summary>
        /// The data folder beside the running assembly.
        /// </summary>
        public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// A missing id throws KeyNotFoundException naming the id, so a typo in a scenario never
        /// becomes a null.
        /// </summary>
        public T Get<T>(string p_id) where T : class => Data.Get<T>(p_id) ?? throw new KeyNotFoundException(p_id);

        /// <summary>The container of an object of the scene, by its id in the data.</summary>
        public ObjectContainer Object(string p_id) => Scene.GetObjectContainer(Get<GameObject>(p_id));

        public T Element<T>(string p_objectId) where T : class => Object(p_objectId).GetElement<T>();

        /// <summary>Runs frames for that many seconds.</summary>
        public void Tick(float p_seconds, float p_frame = 0.1f)
        {
            // Frames = ceil((seconds − 0.0001) / frame). With 0.1 s frames, 1 s runs 10 frames
            // even though 0.1f is stored a little off; 0.25 s runs 3; 0 s runs none.
            for (int frame = 0; frame < Math.Ceiling((p_seconds - 0.0001) / p_frame); frame++)
            {
                // Each frame runs the player loop first, then the project's elements, then the
                // scene.
                PlayerLoopHost.Tick(p_frame);
                Project.TickElements();
                Scene.Tick();
            }
        }

        /// <summary>Ends the scene, as Unity does when another one is loaded: its managers are disposed, its objects destroyed.</summary>
        public void Unload()
        {
            Scene.Dispose();
            // The objects are collected into an array before any is destroyed.
            foreach (var gameObject in Data.RootObjects.Concat(Scene.Objects.Select(x => x.GameObject)).ToArray())
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        /// <summary>The game's save, through the SaveProjectManager: every savable part of the scene, quests and achievements.</summary>
        public Dictionary<string, SaveRegister> Save() => Project.GetElement<SaveProjectManager>().SaveGame(SavableParts());

        /// <summary>Loads a save into this new world, as the game does once the scene of a loaded game is built.</summary>
        public void Load(Dictionary<string, SaveRegister> p_save) => Project.GetElement<SaveProjectManager>().LoadGame(p_save, SavableParts());

        // The scene's own parts first (the clock that the stations' timers count from), then each object's under its path
        // in the hierarchy (the same in every world built from the data), then the quests and achievements by name.
        private IEnumerable<(string Key, ISavable Part)> SavableParts()
        {
            // A child "B" of root "A" gives "A/B". The key depends only on names, so it matches
            // across worlds built from the same data.
            static string PathOf(Transform p_transform) => p_transform.parent == null ? p_transform.name : $"{PathOf(p_transform.parent)}/{p_transform.name}";

            return Scene.Elements.OfType<ISavable>().Select(x => ("scene", x))
                .Concat(Scene.Objects.SelectMany(o => o.Elements.OfType<ISavable>().Select(x => (PathOf(o.Transform), x))))
                .Concat(Quests.Select(x => ($"quest {x.name}", (ISavable)x)))
                .Concat(Achievements.Select(x => ($"achievement {x.Scheme.name}", (ISavable)x)));
        }

        /// <summary>The player looks at an object and uses its command, as the interaction input does.</summary>
        public bool Interact(string p_objectId, int p_commandIndex = 0, bool p_isHolding = false)
        {
            // Interact runs only if the selection succeeded; a failed selection refuses without
            // interacting.
            return Interaction.Select(Element<IInteractableObjectManager>(p_objectId)) && Interaction.Interact(p_commandIndex, p_isHolding);
        }

        /// <summary>Gives the player items of a scheme, as a save or a pickup would.</summary>
        public bool Give(string p_schemeId, int p_amount = 1) => Inventory.Add(Get<ElleLia.VF.Items.Data.ItemSchemeSO>(p_schemeId), "", p_amount);

        // The game's input bindings: a controller for each input of the interactions ("Hold ..." bindings are held).
        private void AddInputControllers()
        {
            var interactions = Scene.GetElement<InteractionSceneManager>();
            foreach (var definition in Project.Databases.GetElement<InteractionsDatabaseSO>().Elements)
            {
                foreach (var input in definition.Inputs)
                {
                    // Whether an input is held is decided by its binding's display text starting
                    // with "Hold".
                    interactions.AddInputController(input.GetBindingDisplayString().StartsWith("Hold")
                        ? new HoldInputController(input, 1f)
                        : new InputController(input));
                }
            }
        }

        // The player object, with the framework's managers and the module's own installer on it.
        private static GameObject CreatePlayer()
        {
            var player = new GameObject("Player") { tag = "Player" };
            var host = player.AddComponent<PlayerHostInstaller>();
            host.Hand = new GameObject("Hand").transform;
            host.SecondHand = new GameObject("SecondHand").transform;
            host.CarryPoint = new GameObject("CarryPoint").transform;
            // The bones are parented to the player, so they move and are destroyed with it.
            foreach (var bone in new[] { host.Hand, host.SecondHand, host.CarryPoint })
            {
                bone.SetParent(player.transform);
            }

            player.AddComponent<ElleLia.VF.Production.Logic.ProductionPlayerInstaller>();
            return player;
        }

        // A villager (an AI worker) with the framework's managers and the module's AI installer.
        private static GameObject CreateVillager()
        {
            var villager = new GameObject("Villager");
            var host = villager.AddComponent<VillagerHostInstaller>();
            host.Hand = new GameObject("Hand").transform;
            host.SecondHand = new GameObject("SecondHand").transform;
            host.Hand.SetParent(villager.transform);
            host.SecondHand.SetParent(villager.transform);
            villager.AddComponent<ElleLia.VF.Production.Logic.ProductionAiInstaller>();
            return villager;
        }

        // Objects with installers get a container, parents before children (a station before its stages).
        private void AddObjects(GameObject p_gameObject)
        {
            // Only objects with at least one installer get a container, but their children are
            // walked either way.
            if (p_gameObject.GetComponents<ObjectContainerInstaller>().Length > 0)
            {
                Scene.AddObject(p_gameObject);
            }

            for (int i = 0; i < p_gameObject.transform.childCount; i++)
            {
                AddObjects(p_gameObject.transform.GetChild(i).gameObject);
            }
        }

        // Several data files may each bring a database of one type: the game has one of each.
        private List<DatabaseSO> MergeDatabases()
        {
            // Databases are grouped by runtime type, and their Elements arrays are joined in load
            // order; a null array counts as empty. For example, files bringing 3 and 2 elements
            // give one array of 5, which is set on every database of the group, and only the first
            // is passed on.
            var databases = new List<DatabaseSO>();
            foreach (var group in Data.GetAll<DatabaseSO>().GroupBy(x => x.GetType()))
            {
                var first = group.First();
                // Every database type must have an array property named Elements.
                var elements = first.GetType().GetProperty("Elements");
                var merged = group.SelectMany(x => ((Array)elements.GetValue(x) ?? Array.Empty<object>()).Cast<object>()).ToArray();
                // The array is created with the property's element type, so it can be assigned
                // back to the property; Array.Copy casts each element into it.
                var array = Array.CreateInstance(elements.PropertyType.GetElementType(), merged.Length);
                Array.Copy(merged, array, merged.Length);
                foreach (var database in group)
                {
                    elements.SetValue(database, array);
                }

                databases.Add(first);
            }

            return databases;
        }
    }

    /// <summary>The host's installer on the player: the framework's managers a player object carries in the game.</summary>
    public class PlayerHostInstaller : ObjectContainerInstaller
    {
        public float MaxWeight = 200f;
        public Transform Hand;
        public Transform SecondHand;
        public Transform CarryPoint;

        public override void Install()
        {
            new InventoryPlayerManager(Container, MaxWeight);
            new EquipmentPlayerManager(Container, Hand, SecondHand, Gender.Unknown);
            new InteractionPlayerManager(Container);
            new WorkStationUserPlayerManager(Container);
            new LargeResourceObjectManager(Container, CarryPoint);
            new MovementPlayerManager(Container);
            new AnimatorObjectManager(Container);
            new ItemUsageObjectManager(Container);
        }
    }

    /// <summary>The host's installer on a settlement storage: its inventory.</summary>
    public class StorageHostInstaller : ObjectContainerInstaller
    {
        public override void Install()
        {
            new InventoryObjectManager(Container, 1000f);
        }
    }

    /// <summary>The host's installer on a villager: the framework's managers an AI worker carries in the game.</summary>
    public class VillagerHostInstaller : ObjectContainerInstaller
    {
        public Transform Hand;
        public Transform SecondHand;

        public override void Install()
        {
            new InventoryObjectManager(Container, 100f);
            new EquipmentPlayerManager(Container, Hand, SecondHand, Gender.Unknown);
            new InteractionObjectManager(Container);
            new WorkStationUserObjectManager(Container);
        }
    }
}
