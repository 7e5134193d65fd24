/*
 * Builds the container hierarchy. The project holds the databases and the player, the scene holds
 * its own elements plus one ObjectContainer per GameObject, and all of them share
 * ElementsContainer's ordered element list. Managers register themselves when constructed, and
 * callers find them by the first assignable type. AddObject runs an object's installers. Scene
 * Initialize initializes the scene's own elements and then each object, and objects added later
 * are initialized as they are added. Tick runs the scene and then its objects. Dispose runs the
 * objects and then the scene. The scene binds itself into Zenject so that types Zenject builds can
 * receive it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>Elements kept in the order they were added, found by any type they are assignable to.</summary>
    public abstract class ElementsContainer : IContainer
    {
        private readonly List<object> _elements = new();

        public IReadOnlyList<object> Elements => _elements;

        /// <summary>
        /// A linear scan in add order. When several elements match, the earliest wins; null when
        /// none does.
        /// </summary>
        public T GetElement<T>(bool p_logIfMissing = false) where T : class
        {
            foreach (var element in _elements)
            {
                if (element is T found)
                {
                    return found;
                }
            }

            if (p_logIfMissing)
            {
                Debug.LogWarning($"{GetType().Name}: no element of type {typeof(T).Name}");
            }

            return null;
        }

        /// <summary>
        /// A repeated add is ignored and the element keeps its first position. The argument is
        /// returned either way.
        /// </summary>
        public T AddElement<T>(T p_element) where T : class
        {
            if (!_elements.Contains(p_element))
            {
                _elements.Add(p_element);
            }

            return p_element;
        }

        public void InitializeElements()
        {
            // The ToArray snapshot lets an element add others during the call; those are not run
            // in this pass.
            foreach (var element in _elements.OfType<IInitializeElement>().ToArray())
            {
                element.InitializeElement();
            }
        }

        public void TickElements()
        {
            foreach (var element in _elements.OfType<ITickElement>().ToArray())
            {
                element.TickElement();
            }
        }

        public void DisposeElements()
        {
            foreach (var element in _elements.OfType<IDisposeElement>().ToArray())
            {
                element.DisposeElement();
            }
        }
    }

    public class ProjectContainer : ElementsContainer, IProjectContainer
    {
        public IObjectContainer Player { get; set; }
        public IDatabasesContainer Databases { get; }

        public ProjectContainer(IEnumerable<DatabaseSO> p_databases)
        {
            Databases = new DatabasesContainer(p_databases);
        }
    }

    public class DatabasesContainer : IDatabasesContainer
    {
        private readonly List<DatabaseSO> _databases;

        public DatabasesContainer(IEnumerable<DatabaseSO> p_databases)
        {
            _databases = p_databases.ToList();
        }

        /// <summary>
        /// The first database of that type, in the order the databases were given.
        /// </summary>
        public T GetElement<T>(bool p_logIfMissing = false) where T : DatabaseSO
        {
            var database = _databases.OfType<T>().FirstOrDefault();
            if (database == null && p_logIfMissing)
            {
                Debug.LogWarning($"No database of type {typeof(T).Name}");
            }

            return database;
        }

        public T[] GetDatabasesOfType<T>(bool p_logIfMissing = false) where T : DatabaseSO
        {
            var databases = _databases.OfType<T>().ToArray();
            if (databases.Length == 0 && p_logIfMissing)
            {
                Debug.LogWarning($"No database of type {typeof(T).Name}");
            }

            return databases;
        }

        /// <summary>
        /// Scans every element of every database. The type filter separates elements of different
        /// kinds that share an ID, and the first match in database order wins.
        /// </summary>
        public T GetDatabaseElement<T>(UintID p_id, bool p_logIfMissing = false) where T : DatabaseElementSO
        {
            foreach (var database in _databases)
            {
                foreach (var element in database.GetDatabaseElements())
                {
                    if (element is T found && found.ElementID == p_id)
                    {
                        return found;
                    }
                }
            }

            if (p_logIfMissing)
            {
                // Example: ID 255 is logged as FF.
                Debug.LogWarning($"No {typeof(T).Name} with ID {p_id.ToHex()}");
            }

            return null;
        }
    }

    /// <summary>The scene: its own elements (scene managers, also those Zenject builds) and one container per object.</summary>
    public class SceneContainer : ElementsContainer, ISceneContainer
    {
        private readonly DiContainer _diContainer;
        private readonly List<ObjectContainer> _objects = new();
        /// <summary>
        /// Set by Initialize. It tells AddObject whether a new object must be initialized at once.
        /// </summary>
        private bool _isInitialized;

        public IProjectContainer Project { get; }
        public IReadOnlyList<ObjectContainer> Objects => _objects;

        public SceneContainer(IProjectContainer p_project, DiContainer p_diContainer)
        {
            Project = p_project;
            _diContainer = p_diContainer;
            // Bound during construction, so anything Zenject resolves afterwards can receive this
            // scene.
            _diContainer.Bind<ISceneContainer>().FromInstance(this);
        }

        public T ResolveFromZenject<T>() => _diContainer.Resolve<T>();

        /// <summary>Creates the container of an object of the scene and runs its installers.</summary>
        public ObjectContainer AddObject(GameObject p_gameObject)
        {
            var container = new ObjectContainer(this, p_gameObject);
            // Listed before Install, so GetObjectContainer already finds the container while its
            // installers run.
            _objects.Add(container);
            container.Install();
            // Before scene Initialize, Initialize covers every listed object. After it, a new
            // object would miss initialization, so it is initialized here right after its
            // installers.
            if (_isInitialized)
            {
                container.InitializeElements();
            }

            return container;
        }

        public GameObject InstantiatePrefab(GameObject p_prefab)
        {
            var instance = Object.Instantiate(p_prefab);
            AddObject(instance);
            return instance;
        }

        public GameObject InstantiatePrefab(GameObject p_prefab, Transform p_parent)
        {
            var instance = Object.Instantiate(p_prefab, p_parent);
            AddObject(instance);
            return instance;
        }

        public T InstantiatePrefabForManager<T>(GameObject p_prefab) where T : class
        {
            var instance = Object.Instantiate(p_prefab);
            // Logs and returns null when no installer of the prefab created an element of type T.
            return AddObject(instance).GetElement<T>(true);
        }

        /// <summary>
        /// Null for a GameObject that was never added.
        /// </summary>
        public ObjectContainer GetObjectContainer(GameObject p_gameObject) => _objects.FirstOrDefault(x => x.GameObject == p_gameObject);

        public void Initialize()
        {
            // Set before the loop: objects added during initialization are initialized by
            // AddObject, and the snapshot below leaves them out, so none is initialized twice.
            _isInitialized = true;
            InitializeElements();
            foreach (var container in _objects.ToArray())
            {
                container.InitializeElements();
            }
        }

        public void Tick()
        {
            TickElements();
            foreach (var container in _objects.ToArray())
            {
                container.TickElements();
            }
        }

        /// <summary>
        /// The reverse of Initialize: objects first, then the scene's own elements.
        /// </summary>
        public void Dispose()
        {
            foreach (var container in _objects)
            {
                container.DisposeElements();
            }

            DisposeElements();
        }
    }

    public class ObjectContainer : ElementsContainer, IObjectContainer
    {
        public ISceneContainer Scene { get; }
        public GameObject GameObject { get; }
        public Transform Transform => GameObject.transform;

        public ObjectContainer(ISceneContainer p_scene, GameObject p_gameObject)
        {
            Scene = p_scene;
            GameObject = p_gameObject;
        }

        public void Install()
        {
            // The marker component, when present, learns its container.
            var objectInstaller = GameObject.GetComponent<ObjectInstaller>();
            if (objectInstaller != null)
            {
                objectInstaller.ObjectContainer = this;
            }

            foreach (var installer in GameObject.GetComponents<ObjectContainerInstaller>())
            {
                // Container is set before Install so the installer can add its managers.
                // Installers run in GetComponents order.
                installer.Container = this;
                installer.Install();
            }
        }
    }
}
