/*
 * Picks a display color for a stat value: a null value yields null, otherwise the color of the
 * first range in list order that contains it, or null when none does.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public static class ColorRangesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetColor(this List<ColorRange> colorRanges, double? statValue)
        {
            return statValue == null
                       ? null
                       : colorRanges.FirstOrDefault(x => x.Range.Contains(statValue.Value, 0.00001))?.Color;
        }
    }
}
