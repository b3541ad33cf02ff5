using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataModel
{
    public static class DictionarySplitExtensions
    {
        /// <summary>
        /// Splits the entries into chunksCount dictionaries of nearly equal size, in order; the
        /// last ones may be empty.
        /// </summary>
        public static IEnumerable<Dictionary<TKey, TValue>> SplitOn<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, int chunksCount)
        {
            int size = (dictionary.Count + chunksCount - 1) / chunksCount;
            for (int i = 0; i < chunksCount; i++)
                yield return dictionary.Skip(i * size).Take(size).ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
