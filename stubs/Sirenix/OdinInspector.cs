// Stand-in for Odin Inspector's attributes and SerializedScriptableObject (the editor tooling is not rebuilt): markers without behaviour.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string p_group)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string p_groupName)
        {
        }
    }

    // Odin serializes what Unity cannot (dictionaries, multi-dimensional arrays); here fields are plain C# and need no serializer.
    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }

    // Odin's search box (editor only, not rebuilt) asks the elements that implement it whether they match; nothing asks here.
    public interface ISearchFilterable
    {
    }
}
