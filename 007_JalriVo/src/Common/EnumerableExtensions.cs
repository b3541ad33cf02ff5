using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JalriVo.Common
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Finds first index of list element, that satisfies given condition
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="en"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOf<T>(this IEnumerable<T> en, Func<T, bool> predicate)
        {
            var i = 0;
            foreach (var val in en)
            {
                if (predicate(val))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Gets maximum value from list, or default if list is empty
        /// </summary>
        /// <typeparam name="T">Type of list element</typeparam>
        /// <typeparam name="K">Type of maximum value from list</typeparam>
        /// <param name="en">Accepts enumerable of elements</param>
        /// <param name="func">Function that returns a value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static K? MaxOrDefault<K,T>(this List<T> en, Func<T, K> func)
        {
            // Without this check, LINQ Max throws on an empty list of value types.
            if (en.Count == 0)
            {
                return default;
            }
            // For reference or nullable selector results, Max skips nulls.
            return en.Max(func);
        }

        /// <summary>
        /// Gets maximum value from list, or default if list is empty
        /// </summary>
        /// <typeparam name="T">Type of maximum value from list</typeparam>
        /// <typeparam name="K">Type of list element</typeparam>
        /// <param name="en">Accepts enumerable of elements</param>
        /// <param name="func"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T? MaxOrDefault<T,K>(this IEnumerable<K> en, Func<K, T> func) where T : IComparable
        {
            var max = default(T);
            bool first = false;
            foreach (var elem in en)
            {
                // The first element is always taken, so the starting default never takes part in a
                // comparison.
                if (!first || func(elem).CompareTo(max) > 0)
                {
                    max = func(elem);
                    if (!first)
                    {
                        first = true;
                    }
                }
            }

            return max;
        }
    }
}
