using System;
using System.Collections.Generic;

namespace ElleLia.Core.Save.Utility
{
    public static class SaveUtility
    {
        /// <summary>Maps a dictionary to one of savable keys and values (e.g. schemes to their IDs).</summary>
        public static Dictionary<TNewKey, TNewValue> ConvertDictionary<TKey, TValue, TNewKey, TNewValue>(
            IReadOnlyDictionary<TKey, TValue> p_dictionary, Func<TKey, TNewKey> p_convertKey, Func<TValue, TNewValue> p_convertValue)
        {
            var result = new Dictionary<TNewKey, TNewValue>(p_dictionary.Count);
            foreach (var pair in p_dictionary)
            {
                result[p_convertKey(pair.Key)] = p_convertValue(pair.Value);
            }

            return result;
        }
    }
}
