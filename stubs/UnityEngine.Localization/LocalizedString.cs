// Stand-in for Unity Localization's LocalizedString and table references (the package is not rebuilt): no tables are loaded, the entry key is the text.
using System;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public LocalizedString()
        {
        }

        public LocalizedString(TableReference p_tableReference, TableEntryReference p_entryReference)
        {
            TableReference = p_tableReference;
            TableEntryReference = p_entryReference;
        }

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
        public string TableCollectionName { get; private set; }

        public static implicit operator TableReference(string p_tableCollectionName)
        {
            return new TableReference { TableCollectionName = p_tableCollectionName };
        }
    }

    [Serializable]
    public struct TableEntryReference
    {
        public string Key { get; private set; }

        public static implicit operator TableEntryReference(string p_key)
        {
            return new TableEntryReference { Key = p_key };
        }
    }
}
