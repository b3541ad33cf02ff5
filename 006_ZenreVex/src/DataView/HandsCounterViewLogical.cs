using System.Globalization;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The number of the player's hands that hit the cell's filter (all hands without a filter).
    /// </summary>
    public class HandsCounterViewLogical : TextBlockLogical
    {
        public HandsCounterViewLogical(HandsCounterCellContent handsCounterCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            int hands = handsCounterCellContent.FilterId == 0
                ? data.HandsCount
                : data.GameTypeStatData?.GetStatData(handsCounterCellContent.FilterId)?.Cases ?? 0;
            Text = BigNumberHelper.GetFormatted(hands);
            FontOptions = (handsCounterCellContent.FontOptions ?? FontOptions.Default).Clone();
            HorizontalAlignment = handsCounterCellContent.HorizontalAlignment;
            VerticalAlignment = handsCounterCellContent.VerticalAlignment;
        }
    }
}
