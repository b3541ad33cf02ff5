/*
 * Formats a win graph summary's played time as active hours and minutes, with total hours
 * truncated and the minutes taken within the hour. For example, 2 days 3 hours 15 minutes reads as
 * 51 hours and 15 minutes.
 */
using System;
using System.Globalization;
using System.Windows;
using Common;

namespace ZenreVex.DataView
{
    public class WinSummaryToActiveTimeConverter : MarkupConverter
    {
        /// <inheritdoc />
        public override object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var winGraphSummary = (WinGraphSummary) value;

            return
                $"{Properties.Common.Active} {(int) winGraphSummary.TimePlayed.TotalHours}" +
                $"{Properties.Common.HoursAbbreviation} {winGraphSummary.TimePlayed.Minutes}" +
                $"{Properties.Common.MinutesAbbreviation}";
        }
    }
}
