using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The position of the first item equal to item, or -1 when there is none.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            int index = 0;
            foreach (T current in items)
            {
                if (EqualityComparer<T>.Default.Equals(current, item))
                    return index;
                index++;
            }

            return -1;
        }

        /// <summary>
        /// The items without repeats, in their order: two items are the same when their compare
        /// keys compare as equal; hashKey gives the hash that equal items share.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, THash>(this IEnumerable<T> items, Func<T, IComparable> compareKey, Func<T, THash> hashKey)
        {
            return items.Distinct(new KeysEqualityComparer<T, THash>(compareKey, hashKey));
        }

        private class KeysEqualityComparer<T, THash> : IEqualityComparer<T>
        {
            private readonly Func<T, IComparable> compareKey;
            private readonly Func<T, THash> hashKey;

            public KeysEqualityComparer(Func<T, IComparable> compareKey, Func<T, THash> hashKey)
            {
                this.compareKey = compareKey;
                this.hashKey = hashKey;
            }

            public bool Equals(T x, T y) => compareKey(x).CompareTo(compareKey(y)) == 0;

            public int GetHashCode(T obj) => EqualityComparer<THash>.Default.GetHashCode(hashKey(obj));
        }

        /// <summary>
        /// Removes every item that matches the predicate from a collection (observable collections
        /// raise one change per removed item); returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this ICollection<T> items, Func<T, bool> predicate)
        {
            List<T> toRemove = items.Where(predicate).ToList();
            foreach (T item in toRemove)
                items.Remove(item);
            return toRemove.Count;
        }

        /// <summary> Removes the last item of a non-empty list. </summary>
        public static void RemoveLast<T>(this IList<T> items)
        {
            items.RemoveAt(items.Count - 1);
        }

        /// <summary> The item before the last one of a list of at least two items. </summary>
        public static T PrevLast<T>(this IList<T> items)
        {
            return items[items.Count - 2];
        }
    }
}
