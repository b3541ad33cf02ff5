/*
 * Defines the buy-in and rake key used as a report row title, along with the pieces that order it
 * and turn it into text. BuyinRake holds the net buy-in, the rake and the currency, and derives
 * their rounded sum. BuyinReportSorter orders TournamentWinningsRow rows by that sum.
 * BuyinsReportRowTitleConverter prints the key as a symbol-prefixed buy-in plus rake.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Common;

using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Properties;

#endregion

namespace ZenreVex.DataView
{
    public struct BuyinRake : IHasCurrency
    {
        public double? BuyIn;

        public Currencies Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public double? Rake;

        /// <summary>
        /// Расчитывает сумму байина + рейк
        /// </summary>
        public double? BuyInTotal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is a nullable sum, so if either part is null the total is null. Rounding to
                // two places removes binary noise: for example 0.1 + 0.2 gives
                // 0.30000000000000004, which becomes 0.3.
                var total = BuyIn + Rake;

                if (total.HasValue)
                    total = total.Value.Rounded(2);

                return total;
            }
        }
    }

    public class BuyinReportSorter : ICustomSorter
    {
        public ListSortDirection SortDirection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(object x, object y)
        {
            var r1 = x.Cast<TournamentWinningsRow>().Title.Cast<BuyinRake>();
            var r2 = y.Cast<TournamentWinningsRow>().Title.Cast<BuyinRake>();

            // A row with no total, because its buy-in or rake is null, sorts as zero.
            var item1 = r1.BuyInTotal ?? 0d;
            var item2 = r2.BuyInTotal ?? 0d;

            // Descending order is produced by negating the ascending comparison result.
            return item1.CompareTo(item2) * (SortDirection == ListSortDirection.Ascending ? 1 : -1);
        }
    }

    public class BuyinsReportRowTitleConverter : IReportRowTitleConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Convert(object rowTitle)
        {
            // This direct cast throws for anything other than a BuyinRake. CanConvert reports
            // whether the cast will succeed.
            var val = (BuyinRake) rowTitle;

            var currencySymbol = val.Currency.ToAbbreviation();

            if (val.BuyIn == null)
                return Properties.Common.Undefined;

            // Points tournaments show only the buy-in, with no rake part.
            if (val.Currency == Currencies.Points)
            {
                return $"{val.Currency.ToAbbreviation()}{val.BuyIn}";
            }

            return $"{currencySymbol}{val.BuyIn}+{currencySymbol}{val.Rake}";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanConvert(object rowTitle)
        {
            return rowTitle is BuyinRake;
        }
    }
}
