using System;
using System.Globalization;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A colour string to its brush; null (or an empty string) to no brush.
    /// </summary>
    public class StringOrNullToBrushConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string color && color.Length > 0 ? color.ToBrush() : null;
        }
    }
}
