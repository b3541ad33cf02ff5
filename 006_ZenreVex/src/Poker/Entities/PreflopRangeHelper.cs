using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker.Entities
{
    public static class PreflopRangeHelper
    {
        /// <summary>
        /// The cells of the 13 pairs, on the diagonal of the 13x13 grid (AA is 0, 22 is 168).
        /// </summary>
        public static IEnumerable<int> EnumeratePairCellNumbers()
        {
            return Enumerable.Range(0, 13).Select(i => i * 13 + i);
        }

        /// <summary>
        /// The same cells set in both ranges.
        /// </summary>
        public static bool AreRangesEqual(bool[] range, bool[] other)
        {
            return range.SequenceEqual(other);
        }
    }
}
