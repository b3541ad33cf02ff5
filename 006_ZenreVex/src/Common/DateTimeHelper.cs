using System;
using System.Globalization;

namespace ZenreVex
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// For dates written into SQL, e.g. 2020-03-05 7:04:09.
        /// </summary>
        public const string Format_yyyy_mm_dd_H_mm_ss = "yyyy-MM-dd H:mm:ss";

        public const string Format_dd_mmmm_yyyy = "dd MMMM yyyy";

        public const string Format_dd_mmmm_yyyy_H_mm_ss = "dd MMMM yyyy H:mm:ss";

        /// <summary>
        /// PostgreSQL's to_char pattern for a timestamp that Parse reads back.
        /// </summary>
        public const string SelectPgFormat = "YYYY-MM-DD HH24:MI:SS";

        /// <summary>
        /// Reads a timestamp selected with SelectPgFormat.
        /// </summary>
        public static DateTime Parse(string value)
        {
            return DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static DateTime Max(DateTime a, DateTime b)
        {
            return a > b ? a : b;
        }

        public static DateTime Min(DateTime a, DateTime b)
        {
            return a < b ? a : b;
        }
    }
}
