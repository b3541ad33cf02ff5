/*
 * Brush helpers that read a solid brush's color and return a copy of a brush with a new opacity.
 */
using Common;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public static class BrushExtensions
    {
        public static Color ConvertToColor(this Brush brush)
        {
            return brush.Cast<SolidColorBrush>().Color;
        }

        public static Brush Opacity(this Brush brush, double opacity)
        {
            // Changes go to a clone, so the source brush, which may be shared or frozen, stays
            // unchanged.
            var tmp = brush.Clone();
            tmp.Opacity = opacity;

            return tmp;
        }
    }
}
