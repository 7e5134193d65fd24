// Stand-in for UnityEngine.Serialization's FormerlySerializedAs (the engine is not rebuilt): a marker; the modules only import the namespace.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
    }
}
