// Stand-in for Zenject's ModestTree helpers (the package is not rebuilt): only the extensions the modules call.
using System.Collections.Generic;

namespace ModestTree
{
    public static class MiscExtensions
    {
        public static int IndexOf<T>(this IList<T> p_list, T p_item)
        {
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < p_list.Count; i++)
            {
                if (comparer.Equals(p_list[i], p_item))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
