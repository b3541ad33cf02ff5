using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// Finds items by the text shown for them.
    /// </summary>
    public static class SearchHelper
    {
        /// <summary>
        /// The items whose text contains searchedText (case ignored), in their order, at most
        /// maxCount of them.
        /// </summary>
        public static IEnumerable<T> SearchByContain<T>(string searchedText, IEnumerable<T> items, Func<T, string> getText, int maxCount)
        {
            return items.Where(x => getText(x)?.IndexOf(searchedText, StringComparison.OrdinalIgnoreCase) >= 0).Take(maxCount);
        }
    }
}
