/*
 * Date helpers: tolerance-based equality, and finding the first day of the week that contains a
 * date.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class DateTimeExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AlmostEqual(this DateTime dateTime, DateTime other, double deviationMs = 1)
        {
            // Strict less-than, so with the default of 1 ms an exact 1 ms gap is not equal;
            // argument order does not matter.
            return Math.Abs((dateTime - other).TotalMilliseconds) < deviationMs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            int diff = dt.DayOfWeek - startOfWeek;
            if (diff < 0)
            {
                // With a Monday start, Sunday gives 0-1=-1, which wraps to 6, so the result is six
                // days back.
                diff += 7;
            }

            // .Date drops the time of day, so the result is midnight of the week's first day.
            return dt.AddDays(-1 * diff).Date;
        }
    }
}
