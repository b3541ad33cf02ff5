using System;

namespace ZenreVex.DataModel
{
    public static class TimeSpanExtensions
    {
        /// <summary> How many times <paramref name="divisor"/> fits into <paramref name="timeSpan"/>. </summary>
        public static double Divide(this TimeSpan timeSpan, TimeSpan divisor)
        {
            return (double)timeSpan.Ticks / divisor.Ticks;
        }

        public static TimeSpan Multiply(this TimeSpan timeSpan, double factor)
        {
            return TimeSpan.FromTicks((long)Math.Round(timeSpan.Ticks * factor));
        }
    }
}
