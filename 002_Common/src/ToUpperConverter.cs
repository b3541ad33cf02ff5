/*
 * Upper-cases strings with the current culture rather than the culture argument; other values,
 * null included, pass through unchanged. ConvertBack returns its input as is.
 */
using System;
using System.Globalization;

namespace Common
{
    public class ToUpperConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value as string;
            return str == null ? value : str.ToUpper();
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
