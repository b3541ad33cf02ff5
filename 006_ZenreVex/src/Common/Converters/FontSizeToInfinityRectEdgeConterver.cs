/*
 * Returns the font size plus 2, so 12 becomes 14. The value must be a boxed double.
 */
using System;
using Common;

namespace ZenreVex.Common.Converters {
    public class FontSizeToInfinityRectEdgeConterver : MarkupConverter {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return ((double) value + 2);
        }
    }
}
