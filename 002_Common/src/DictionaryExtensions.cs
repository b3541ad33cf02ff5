using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class DictionaryExtensions
    {
        /// <summary> The same keys with equal values, in any order; null dictionaries throw. </summary>
        public static bool ContainsEqualItems<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> other)
        {
            if (dictionary.Count != other.Count) return false;
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
                if (!other.TryGetValue(pair.Key, out TValue value) || !Equals(pair.Value, value)) return false;
            return true;
        }

        /// <summary> Adds the value under the key, or replaces the value already there. </summary>
        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary> The value under the key; default(TValue) when the key is absent. </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            dictionary.TryGetValue(key, out value);
            return value;
        }

        /// <summary> Adds the value only when the key is absent; an existing value is kept. </summary>
        public static void AddIfNotExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (!dictionary.ContainsKey(key))
                dictionary.Add(key, value);
        }

        public static void RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            dictionary.Remove(key);
        }

        /// <summary> Removes the first entry holding the value; false when no entry holds it. </summary>
        public static bool RemoveFirstValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TValue value)
        {
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
            {
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                    return dictionary.Remove(pair.Key);
            }
            return false;
        }

        /// <summary> Removes every entry the predicate matches. </summary>
        public static void RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            foreach (KeyValuePair<TKey, TValue> pair in dictionary.Where(predicate).ToList())
                dictionary.Remove(pair.Key);
        }

        /// <summary> Adds the value to the list under the key, starting a new list for a new key. </summary>
        public static void AddOrAddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> list;
            if (!dictionary.TryGetValue(key, out list))
                dictionary.Add(key, list = new List<TValue>());
            list.Add(value);
        }

        /// <summary> Appends the text to the string under the key, starting a new string for a new key. </summary>
        public static void AddOrAddToStr<TKey>(this IDictionary<TKey, string> dictionary, TKey key, string str)
        {
            dictionary[key] = dictionary.GetValue(key) + str;
        }

        /// <summary> Adds the amount to the value under the key, starting from zero for a new key. </summary>
        public static void AddOrIncrement<TKey>(this IDictionary<TKey, int> dictionary, TKey key, int amount)
        {
            dictionary[key] = dictionary.GetValue(key) + amount;
        }

        public static void AddOrIncrement<TKey>(this IDictionary<TKey, double> dictionary, TKey key, double amount)
        {
            dictionary[key] = dictionary.GetValue(key) + amount;
        }
    }
}
