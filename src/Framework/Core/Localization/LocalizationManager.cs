using System.Collections.Generic;

namespace ElleLia
{
    /// <summary>Texts by string table and key; a key of a table that is not loaded is returned as it is.</summary>
    public static class LocalizationManager
    {
        private static readonly Dictionary<string, Dictionary<string, string>> _tables = new();

        public static void LoadTable(string p_stringTable, IReadOnlyDictionary<string, string> p_entries)
        {
            _tables[p_stringTable] = new Dictionary<string, string>(p_entries);
        }

        public static string GetLocalizedText(string p_stringTable, string p_key)
        {
            if (_tables.TryGetValue(p_stringTable, out var table) && table.TryGetValue(p_key, out var text))
            {
                return text;
            }

            return p_key;
        }
    }
}
