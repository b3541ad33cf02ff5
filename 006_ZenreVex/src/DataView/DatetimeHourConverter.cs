/*
 * Formats an int hour as two digits plus ":00", so 7 becomes "07:00"; any other value passes
 * through unchanged.
 */
using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    public class DatetimeHourConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                return $"{((int)value).ToString("00")}:00";
            }

            return value;
        }
    }
}
