/*
 * Small numeric helpers: an inclusive range test and a median over projected values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLia.Utility
{
    public static class MathUtils
    {
        /// <summary>True when p_value lies in [p_range.x, p_range.y].</summary>
        public static bool IsWithinRange(Vector2 p_range, float p_value) => p_value >= p_range.x && p_value <= p_range.y;
    }

    public static class EnumerableExtensions
    {
        /// <summary>Median of the selected values; null when there are none.</summary>
        public static double? Median<T, TValue>(this IEnumerable<T> p_source, Func<T, TValue> p_selector) where TValue : IConvertible
        {
            // Values are converted to double and sorted ascending before the middle is picked.
            var values = p_source.Select(x => Convert.ToDouble(p_selector(x))).OrderBy(x => x).ToArray();
            if (values.Length == 0)
            {
                return null;
            }

            int middle = values.Length / 2;
            // An odd count takes the middle value: [1,4,9] gives 4. An even count averages the two
            // middle values: [1,3,5,7] gives (3+5)/2 = 4.
            return values.Length % 2 == 1 ? values[middle] : (values[middle - 1] + values[middle]) / 2d;
        }
    }
}
