/*
 * Caches WPF brushes parsed from strings such as "Red" or "#FF0000", so each distinct string is
 * converted once per cache instance and then reused. The two static instances keep separate
 * dictionaries.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Common
{
    public class BrushCache
    {
        private readonly Dictionary<string, Brush> _brushes;
        public static BrushCache Default = new BrushCache();
        public static BrushCache FilterGroupsBrushes = new BrushCache();

        public BrushCache()
        {
            _brushes = new Dictionary<string, Brush>();
        }

        public Brush GetBrush(string brushString)
        {
            Brush brush;
           
            // Null or empty input returns null and is never stored.
            if (string.IsNullOrEmpty(brushString))
            {
                return null;
            }

            if (_brushes.TryGetValue(brushString, out brush))
            {
                return brush;
            }

            // BrushConverter throws on a string it cannot parse, so a bad string never reaches the
            // cache.
            brush = (Brush) new BrushConverter().ConvertFromString(brushString);
            if (brush == null)
            {
                return brush;
            }

            _brushes.Add(brushString, brush);
            // Freezing makes the shared brush read-only, so callers that receive it cannot change
            // what others see.
            brush.Freeze();

            return brush;
        }
    }
}
