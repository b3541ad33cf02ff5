using System;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
    /// <summary>
    /// A set whose items drop out Lifetime after they were added; expired items are removed
    /// whenever an item is added.
    /// </summary>
    public class ExpirableHashSet<T>
    {
        public static readonly TimeSpan Lifetime = TimeSpan.FromHours(1);

        private readonly Dictionary<T, DateTime> addedAt = new Dictionary<T, DateTime>();

        public bool Contains(T item)
        {
            DateTime at;
            return addedAt.TryGetValue(item, out at) && DateTime.Now - at <= Lifetime;
        }

        public void AddExpirable(T item)
        {
            DateTime now = DateTime.Now;
            var expired = new List<T>();
            foreach (var kvp in addedAt)
                if (now - kvp.Value > Lifetime)
                    expired.Add(kvp.Key);
            foreach (var key in expired)
                addedAt.Remove(key);

            addedAt[item] = now;
        }
    }
}
