/*
 * Interfaces for the three container levels, each a typed element store. An object reaches its
 * scene and a scene reaches the project, which holds the player object and the databases, so a
 * manager at any level can walk upward to shared services.
 */
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    public interface IContainer
    {
        T GetElement<T>(bool p_logIfMissing = false) where T : class;
        T AddElement<T>(T p_element) where T : class;
    }

    public interface IProjectContainer : IContainer
    {
        IObjectContainer Player { get; }
        IDatabasesContainer Databases { get; }
    }

    public interface ISceneContainer : IContainer
    {
        IProjectContainer Project { get; }
        GameObject InstantiatePrefab(GameObject p_prefab);
        GameObject InstantiatePrefab(GameObject p_prefab, Transform p_parent);
        /// <summary>
        /// Instantiates the prefab, registers it as a scene object, and returns its first element
        /// of type T.
        /// </summary>
        T InstantiatePrefabForManager<T>(GameObject p_prefab) where T : class;
        T ResolveFromZenject<T>();
    }

    public interface IObjectContainer : IContainer
    {
        ISceneContainer Scene { get; }
        GameObject GameObject { get; }
        Transform Transform { get; }
    }

    public interface IDatabasesContainer
    {
        T GetElement<T>(bool p_logIfMissing = false) where T : DatabaseSO;
        T[] GetDatabasesOfType<T>(bool p_logIfMissing = false) where T : DatabaseSO;
        T GetDatabaseElement<T>(UintID p_id, bool p_logIfMissing = false) where T : DatabaseElementSO;
    }
}
