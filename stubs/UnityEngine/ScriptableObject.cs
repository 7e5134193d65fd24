// Stand-in for UnityEngine's ScriptableObject (the engine is not rebuilt): CreateInstance.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type p_type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(p_type, true);
            instance.name = string.Empty;
            return instance;
        }
    }
}
