// Stand-in for Unity Localization's LocalizedString and table references (the package is not rebuilt): no tables are loaded, the entry key is the text.
using System;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public TableReference TableReference { get; set; }

        public TableEntryReference TableEntryReference { get; set; }

        public bool IsEmpty => string.IsNullOrEmpty(TableReference.TableCollectionName) || string.IsNullOrEmpty(TableEntryReference.Key);

        // No string tables exist here, so the entry key stands for the translated text.
        public string GetLocalizedString() => TableEntryReference.Key ?? string.Empty;
    }
}

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference
    {
        public string TableCollectionName { get; }
    }

    [Serializable]
    public struct TableEntryReference
    {
        public string Key { get; }
    }
}
