using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A list of recently used items: each remembers when it was inserted, and items older than
    /// Lifetime drop out when a new one is inserted.
    /// </summary>
    [ProtoContract(IgnoreListHandling = true)]
    public class ExpirableList<T> : IEnumerable<T>
    {
        public static readonly TimeSpan Lifetime = TimeSpan.FromDays(30);

        [ProtoMember(1)]
        private List<T> items = new List<T>();

        [ProtoMember(2)]
        private List<DateTime> insertedAt = new List<DateTime>();

        public void InsertAndRefresh(int index, T item)
        {
            DateTime now = DateTime.Now;
            items.Insert(index, item);
            insertedAt.Insert(index, now);

            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (now - insertedAt[i] > Lifetime)
                {
                    items.RemoveAt(i);
                    insertedAt.RemoveAt(i);
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
