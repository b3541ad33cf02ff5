using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Layout data for one cell of the postflop diagram. Widths, heights and the X start point are
    /// relative to the diagram, not in pixels.
    /// </summary>
    public class PostflopDiagramCellRenderData
    {
        public double RelativeWidth;
        public double RelativeHeight;
        public double RelativeStartPointX;
        public int FilterGroupId;
        public FilterGroup FilterGroup;
        public int HandsCount;
        public bool ShowHandsCount;
        public double HandsCountFontSize;
        public string HandsCountForeground;
        public string Background;
        public bool IsVertical;
        public bool IndicatorsHasEqualSizes;
        /// <summary>
        /// Percents is shown only when ShowPercents is set, and it is off by default.
        /// </summary>
        public bool ShowPercents = false;
        public int Percents;
    }
}
