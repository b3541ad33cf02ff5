using System.Collections.Generic;
using System.Linq;

namespace ZenreVex
{
    /// <summary>
    /// Card rank lists (2..14, an ace low as 1) as the draw evaluation walks them.
    /// </summary>
    public static class RankListExtensions
    {
        /// <summary>
        /// Every unordered pair of the values, by position.
        /// </summary>
        public static IEnumerable<List<int>> GetCombo2(this List<int> values)
        {
            for (int i = 0; i < values.Count; i++)
                for (int j = i + 1; j < values.Count; j++)
                    yield return new List<int> { values[i], values[j] };
        }

        /// <summary>
        /// Every unordered triple of the values, by position.
        /// </summary>
        public static IEnumerable<List<int>> GetCombo3(this List<int> values)
        {
            for (int i = 0; i < values.Count; i++)
                for (int j = i + 1; j < values.Count; j++)
                    for (int k = j + 1; k < values.Count; k++)
                        yield return new List<int> { values[i], values[j], values[k] };
        }

        public static void GetMinMax(this List<int> values, ref int min, ref int max)
        {
            min = values.Min();
            max = values.Max();
        }

        /// <summary>
        /// True when values already known to be distinct make one unbroken run, e.g. 5, 3, 4, 6.
        /// </summary>
        public static bool IsInARowForDistinct(this List<int> values)
        {
            return values.Max() - values.Min() == values.Count - 1;
        }
    }
}
