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

    // Odin's search box asks each element whether it matches the typed text.
    public interface ISearchFilterable
    {
        bool IsMatch(string p_searchString);
    }
}
