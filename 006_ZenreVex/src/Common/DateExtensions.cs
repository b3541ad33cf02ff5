/*
 * Converts between text, DateTime values and a compact 16-bit day code, and formats dates as short
 * labels relative to now. Parsing tries a date-and-time pattern first and falls back to a
 * date-only one. IncrementDays and ToDateTime read the same layout: the top bits are a year offset
 * from 2010 and the low 9 bits are a day count. ToDateHash instead packs the year offset times
 * 1000 plus the day of year.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public static class DateExtensions
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        public static DateTime ToDate( this string dateStr )
        {
            DateTime dateTime;
            // A null provider means the current culture, so '/' matches that culture's date
            // separator. If both patterns fail, TryParseExact leaves dateTime at
            // DateTime.MinValue, and callers get that value for unparseable input.
            if( !DateTime.TryParseExact( dateStr, "dd/MM/yyyy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dateTime ) )
                DateTime.TryParseExact( dateStr, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out dateTime );

            return dateTime;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static string ToShortDateBy1Year( this DateTime date )
        {
            // Dates less than 365 days old, including future dates whose difference is negative,
            // show as day/month without padding, so 5 March becomes "5/3". Older dates use the
            // culture's short date.
            if( ( DateTime.Now - date ).TotalDays < 365 )
                return string.Format( "{0}/{1}", date.Day, date.Month );
            return date.ToShortDateString();
        }

        /// <summary>
        /// Convert date to short hash
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public static ushort ToDateHash( this DateTime datetime )
        {
            // Example: 15 February 2013 gives 3 * 1000 + 46 = 3046.
            return (ushort)( ( datetime.Year - 2010 ) * 1000 + datetime.DayOfYear );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static ushort IncrementDays( this ushort date, ushort daysToincrement )
        {
            // The upper bits hold the year offset and the low 9 bits hold the days. Past day 365
            // the value rolls over into the next year.
            int year = date >> 9;
            int days = BitHelper.GetBits( date, 9, 0 );
            days += daysToincrement;
            // Example: day 360 plus 10 gives 370, which is stored as day 5 of the next year
            // offset.
            if( days > 365 )
            {
                days -= 365;
                year++;
            }

            return (ushort)BitHelper.PushBits( year, days, 9 );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static DateTime ToDateTime( this ushort date )
        {
            // This builds 1 January of the year from the upper bits, then adds the low-bit
            // days.
            return new DateTime( 2010 + ( date >> 9 ), 1, 1 ) + new TimeSpan( BitHelper.GetBits( date, 9, 0 ), 0, 0, 0 );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static string GetDaysString( this DateTime date )
        {
            // MinValue acts as the no-date marker and yields null instead of a label.
            if( date == DateTime.MinValue )
                return null;

            TimeSpan timeSpan = DateTime.Now - date;
            double days = timeSpan.TotalDays;
            // Future dates give a negative span and also land in "today".
            if( days < 1 )
                return "today";
            if( days < 2 )
                return "yesterday";
            // Example: 45.6 days gives "46 d. ago". Math.Round rounds halves to even.
            if( days < 90 )
                return Math.Round( days ) + " d. ago";

            // Months count as 30 days, so 120 days gives "4 m. ago".
            return Math.Round( timeSpan.TotalDays / 30 ) + " m. ago";
        }
    }
}
