/*
 * Makes a one-pass IEnumerator usable as an IEnumerable that can be enumerated many times. Items
 * pulled from the source are stored in a shared list, so later or parallel passes read stored
 * items and pull from the source only past the end of that list.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZenreVex.Database
{
    public static class RepeatableEnumerableExtensions
    {
        /// <summary>
        /// A sequence over a one-pass enumerator that can be enumerated again: items are read from
        /// the enumerator only once, when first reached, and kept for later passes.
        /// </summary>
        public static IEnumerable<T> ToRepeatableIEnumerable<T>(this IEnumerator<T> enumerator)
        {
            return new RepeatableEnumerable<T>(enumerator);
        }

        private class RepeatableEnumerable<T> : IEnumerable<T>
        {
            private readonly IEnumerator<T> source;
            private readonly List<T> read = new List<T>();
            private bool sourceEnded;

            public RepeatableEnumerable(IEnumerator<T> source)
            {
                this.source = source;
            }

            public IEnumerator<T> GetEnumerator()
            {
                // Each pass walks its own index over the shared list, which grows as any pass goes
                // further than the others.
                for (int index = 0; ; index++)
                {
                    T item;
                    // The lock makes "read or pull the next item" one step, so two passes never
                    // pull the same source item twice.
                    lock (read)
                    {
                        if (index >= read.Count)
                        {
                            // Once the source has ended, later passes stop at the list's end
                            // without calling MoveNext again.
                            if (sourceEnded || !source.MoveNext())
                            {
                                sourceEnded = true;
                                yield break;
                            }
                            read.Add(source.Current);
                        }
                        item = read[index];
                    }
                    // The item is yielded outside the lock, so a slow consumer does not block
                    // other passes.
                    yield return item;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
