using System.Collections.Generic;

namespace ZenreVex.DataView
{
    public static class DictionaryListExtensions
    {
        /// <summary>
        /// Inserts the value at the index of the list under the key, starting a new list for a new key.
        /// </summary>
        public static void AddOrInsertToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, int index, TValue value)
        {
            if (!dictionary.TryGetValue(key, out List<TValue> list))
                dictionary[key] = list = new List<TValue>();
            list.Insert(index, value);
        }
    }
}
