using System.Globalization;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The player's cash win rate (amount won per 100 hands over all cash game types), "--" without
    /// cash hands.
    /// </summary>
    public class CashWinRateViewLogical : TextBlockLogical
    {
        public CashWinRateViewLogical(CashWinRateCellContent cashWinRateCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            var winRate = data.Psd?.GetCashWinRate(out _);
            Text = (cashWinRateCellContent.Text ?? string.Empty) + (winRate.HasValue ? winRate.Value.ToString("0.0", CultureInfo.InvariantCulture) : "--");
            FontOptions = (cashWinRateCellContent.FontOptions ?? FontOptions.Default).Clone();
            HorizontalAlignment = cashWinRateCellContent.HorizontalAlignment;
            VerticalAlignment = cashWinRateCellContent.VerticalAlignment;
        }
    }
}
