// Stand-in for Odin Serializer's OdinSerialize attribute (the serializer is not rebuilt): a marker without behaviour.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
