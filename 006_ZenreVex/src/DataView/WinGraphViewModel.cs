using System.Collections.Generic;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a win graph draws: its points and grid lines (normalized to the graph area), the axis
    /// titles and the ranges the axes span.
    /// </summary>
    public class WinGraphViewModel : ObservableObject
    {
        public WinGraphViewModel(List<WinGraphPoint> points, List<GraphGridLineData> verticalGridLines, List<GraphGridLineData> horizontalGridLines, string horizontalTitle, string amountUnitAbbreviation, Range horizontalRange, Range amountRange, WinGraphOptions options)
        {
            Points = points;
            VerticalGridLines = verticalGridLines;
            HorizontalGridLines = horizontalGridLines;
            HorizontalTitle = horizontalTitle;
            AmountUnitAbbreviation = amountUnitAbbreviation;
            HorizontalRange = horizontalRange;
            AmountRange = amountRange;
            Options = options;
        }

        public List<WinGraphPoint> Points { get; }

        public List<GraphGridLineData> VerticalGridLines { get; }

        public List<GraphGridLineData> HorizontalGridLines { get; }

        public string HorizontalTitle { get; }

        public string AmountUnitAbbreviation { get; }

        public Range HorizontalRange { get; }

        public Range AmountRange { get; }

        public WinGraphOptions Options { get; }
    }
}
