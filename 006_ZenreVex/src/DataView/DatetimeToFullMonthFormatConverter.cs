/*
 * Formats a bound DateTime with the day, full month and year pattern in the current UI culture;
 * other input fails the cast.
 */
using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    public class DatetimeToFullMonthFormatConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DateTime)value).ToString(DateTimeHelper.Format_dd_mmmm_yyyy, CultureInfo.CurrentUICulture);
        }
    }
}
