using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>A component of an object that creates the object's managers into its container.</summary>
    public abstract class ObjectContainerInstaller : MonoBehaviour
    {
        public IObjectContainer Container { get; internal set; }

        public abstract void Install();
    }

    /// <summary>Marks a GameObject that has its own object container (set when the scene adds the object).</summary>
    public class ObjectInstaller : MonoBehaviour
    {
        public IObjectContainer ObjectContainer { get; internal set; }
    }
}
