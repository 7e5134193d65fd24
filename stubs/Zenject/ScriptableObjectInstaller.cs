// Stand-in for Zenject's ScriptableObjectInstaller (the package is not rebuilt): an asset that installs bindings.
using UnityEngine;

namespace Zenject
{
    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        protected internal DiContainer Container { get; internal set; }

        public virtual void InstallBindings()
        {
        }
    }
}
