using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A session length as whole hours and the remaining minutes, with the localized labels used
    /// for the active time of the win graphs (1 day 2 h 5 min shows 26 hours and 5 minutes).
    /// </summary>
    public class TimeSpanToLengthInHoursConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var length = (TimeSpan) value;
            return $"{(int) length.TotalHours}{Properties.Common.HoursAbbreviation} {length.Minutes}{Properties.Common.MinutesAbbreviation}";
        }
    }
}
