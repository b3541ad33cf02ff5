using System;
using System.Globalization;

namespace ZenreVex.DataView
{
    public static class WinGraphHelper
    {
        /// <summary>
        /// An amount as the graphs and their summaries show it: the unit's symbol before the
        /// number and the minus sign before both, as "-$12.5"; without a symbol (big blinds, chips)
        /// the number alone.
        /// </summary>
        public static string GetTitle(double amount, string unitAbbreviation)
        {
            var number = Math.Abs(amount).ToString(CultureInfo.InvariantCulture);
            return amount < 0 ? $"-{unitAbbreviation}{number}" : $"{unitAbbreviation}{number}";
        }
    }
}
