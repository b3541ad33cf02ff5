using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Common
{
    public static class LinqExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return items.Select(selector).ToList();
        }

        /// <summary> The items that match the predicate, as a new list (chosen over the selector form for a bool lambda). </summary>
        public static List<T> ToList<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            return items.Where(predicate).ToList();
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }

        public static ObservableCollection<TResult> ToObservableCollection<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return new ObservableCollection<TResult>(items.Select(selector));
        }

        /// <summary> The items' texts joined by the separator, e.g. {1, 2} with ", " gives "1, 2". </summary>
        public static string AggregateToStr<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }

        /// <summary> The texts the selector gives for the items, joined by the separator (none when null). </summary>
        public static string AggregateToStr<T>(this IEnumerable<T> items, Func<T, string> selector, string separator = null)
        {
            return string.Join(separator ?? "", items.Select(selector));
        }

        /// <summary> The texts the selector gives for the items, sorted ordinally and joined with no separator. </summary>
        public static string SortAndAggregateToStr<T>(this IEnumerable<T> items, Func<T, string> selector)
        {
            return string.Concat(items.Select(selector).OrderBy(s => s, StringComparer.Ordinal));
        }

        /// <summary> The item before the given one; default(T) for the first item or one not in the list. </summary>
        public static T PreviousTo<T>(this List<T> list, T item)
        {
            int index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default(T);
        }

        /// <summary>
        /// The items after the first one that matches, going round to the start and stopping before
        /// it (seat order from a player); nothing when none matches.
        /// </summary>
        public static IEnumerable<T> EnumerateAllFromItem<T>(this IList<T> list, Func<T, bool> isItem)
        {
            int index = -1;
            for (int i = 0; i < list.Count && index == -1; i++)
                if (isItem(list[i]))
                    index = i;
            if (index == -1)
                yield break;
            for (int i = 1; i < list.Count; i++)
                yield return list[(index + i) % list.Count];
        }

        /// <summary> The index of the first item that matches; -1 when none does. </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
                if (predicate(list[i]))
                    return i;
            return -1;
        }

        /// <summary> Whether any item matches. </summary>
        public static bool Contains<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            return items.Any(predicate);
        }

        /// <summary> Sorts the list in place by the key and returns it. </summary>
        public static List<T> SortBy<T, TKey>(this List<T> list, Func<T, TKey> key, IComparer<TKey> comparer = null)
        {
            list.Sort(new ComparerBy<T, TKey>(key, comparer ?? Comparer<TKey>.Default));
            return list;
        }

        /// <summary> The first item with the largest value; default(T) when there are none. </summary>
        public static T WithMaxValue<T, TValue>(this IEnumerable<T> items, Func<T, TValue> value)
        {
            return items.WithBest(value, 1);
        }

        /// <summary> The first item with the smallest value; default(T) when there are none. </summary>
        public static T WithMinValue<T, TValue>(this IEnumerable<T> items, Func<T, TValue> value)
        {
            return items.WithBest(value, -1);
        }

        /// <summary> The smallest value; default(TValue) when there are no items. </summary>
        public static TValue MinOrDefault<T, TValue>(this IEnumerable<T> items, Func<T, TValue> value)
        {
            List<TValue> values = items.Select(value).ToList();
            return values.Count == 0 ? default(TValue) : values.Min();
        }

        private static T WithBest<T, TValue>(this IEnumerable<T> items, Func<T, TValue> value, int sign)
        {
            Comparer<TValue> comparer = Comparer<TValue>.Default;
            T best = default(T);
            TValue bestValue = default(TValue);
            bool any = false;
            foreach (T item in items)
            {
                TValue itemValue = value(item);
                if (!any || sign * comparer.Compare(itemValue, bestValue) > 0)
                {
                    best = item;
                    bestValue = itemValue;
                    any = true;
                }
            }
            return best;
        }

        public static void RemoveIfExists<T>(this ICollection<T> items, T item)
        {
            if (items.Contains(item))
                items.Remove(item);
        }

        /// <summary> Removes every item that matches. </summary>
        public static void Remove<T>(this ICollection<T> items, Func<T, bool> predicate)
        {
            foreach (T item in items.Where(predicate).ToList())
                items.Remove(item);
        }

        public static void AddIfNotContains<T>(this ICollection<T> items, T item)
        {
            if (!items.Contains(item))
                items.Add(item);
        }

        /// <summary> Whether at least count items match, stopping as soon as they do. </summary>
        public static bool CountAtLeast<T>(this IEnumerable<T> items, int count, Func<T, bool> predicate)
        {
            return items.Where(predicate).Take(count).Count() == count;
        }

        public static IEnumerable<T> ToIEnumerableWithSingleItem<T>(this T item)
        {
            yield return item;
        }

        /// <summary> Whether both hold the same items the same number of times, in any order. </summary>
        public static bool ContainstSameElementsRegardlessOrder<T>(this IEnumerable<T> items, IEnumerable<T> other)
        {
            List<T> rest = other.ToList();
            foreach (T item in items)
            {
                if (!rest.Remove(item))
                    return false;
            }
            return rest.Count == 0;
        }

        public static bool IsDistinct<T>(this IEnumerable<T> items)
        {
            HashSet<T> seen = new HashSet<T>();
            return items.All(seen.Add);
        }

        /// <summary> The items that are not null. </summary>
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> items)
        {
            return items.Where(x => x != null);
        }

        /// <summary> The items that are not equal to the given one. </summary>
        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> items, T item)
        {
            return items.Where(x => !Equals(x, item));
        }

        /// <summary>
        /// The items, skipping any that fails to be produced (the failure is logged, see
        /// TryCatchEnumerator).
        /// </summary>
        public static IEnumerable<T> CatchExceptions<T>(this IEnumerable<T> items, SessionAdvanced log = null)
        {
            using (TryCatchEnumerator<T> enumerator = new TryCatchEnumerator<T>(items, log))
            {
                while (enumerator.MoveNext())
                    yield return enumerator.Current;
            }
        }

        /// <summary>
        /// The first item that matches; when none does, a new T made with the constructor arguments
        /// is added and returned.
        /// </summary>
        public static T GetOrCreate<T>(this ICollection<T> items, Func<T, bool> predicate, params object[] args)
        {
            foreach (T item in items)
            {
                if (predicate(item))
                    return item;
            }
            T created = (T)Activator.CreateInstance(typeof(T), args);
            items.Add(created);
            return created;
        }

        /// <summary>
        /// The value under the key; when there is none, a new TValue made with the constructor
        /// arguments is added under the key and returned.
        /// </summary>
        public static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, params object[] args)
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
                dictionary.Add(key, value = (TValue)Activator.CreateInstance(typeof(TValue), args));
            return value;
        }
    }
}
