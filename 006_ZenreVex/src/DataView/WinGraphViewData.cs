using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A win graph ready to draw (see WinGraphHelper.GetWinGraphViewData): points and grid lines
    /// normalized to the graph area, the hand count and the amount range the vertical axis spans.
    /// </summary>
    public class WinGraphViewData
    {
        public List<WinGraphPoint> WinGraphPoints;

        public List<GraphGridLineData> VerticalGridLines;

        public List<GraphGridLineData> HorizontalGridLines;

        public int HandsCount;

        public Range AmountRange;
    }
}
