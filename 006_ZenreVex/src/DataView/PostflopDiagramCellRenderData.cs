/*
 * Computes, for one postflop diagram cell, its position and size as fractions of the diagram, plus
 * display settings copied from the cell content and a fixed font size and text color. Only groups
 * with at least one hit hand count toward the sizes. The start X sums the widths of the cells
 * built before it, so cells must be built left to right, each added to the list passed as
 * cellsBefore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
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
        public bool ShowPercents = false;
        public int Percents;

        /// <summary>
        /// The cell of one filter group: cells already in the list lie to its left. Horizontal, the
        /// groups share the bar by their hands (equally with IndicatorsHasEqualSizes); vertical, each
        /// group gets an equal column whose height follows its hands against the largest group.
        /// </summary>
        public PostflopDiagramCellRenderData(PostflopDiagramCellContent cellContent, PostflopDiagramCellDataProxy cellData, PostflopDiagramDataProxy diagramData, List<PostflopDiagramCellRenderData> cellsBefore)
        {
            // Groups with zero hits are left out of the count, the maximum and the sum below.
            var groupsWithHands = diagramData.ListCellDataProxies.Where(x => x.HitedHandsCount > 0).ToList();

            FilterGroupId = cellData.FilterGroupId;
            FilterGroup = cellData.FilterGroup;
            HandsCount = cellData.HitedHandsCount;
            // The share of all hands, rounded to a whole percent: 7 of 30 gives 23.33, stored as
            // 23; Math.Round rounds halves to even, so 12.5 becomes 12.
            Percents = (int) Math.Round((double) HandsCount * 100 / diagramData.TotalHands);
            Background = FilterGroup?.Color;
            IsVertical = cellContent.IsVertical;
            IndicatorsHasEqualSizes = cellContent.IndicatorsHasEqualSizes;
            ShowHandsCount = cellContent.ShowHandsCount;
            ShowPercents = cellContent.ShowPercents;
            HandsCountFontSize = 10;
            HandsCountForeground = "White";

            if (IsVertical)
            {
                RelativeWidth = 1.0 / groupsWithHands.Count;
                // Example: hands 10, 30 and 60 give heights of 1/6, 1/2 and 1, each in a column
                // one third wide.
                RelativeHeight = (double) HandsCount / groupsWithHands.Max(x => x.HitedHandsCount);
            }
            else
            {
                // Example: hands 10, 30 and 60 give widths 0.1, 0.3 and 0.6; with equal sizes each
                // gets 1/3.
                RelativeWidth = IndicatorsHasEqualSizes ? 1.0 / groupsWithHands.Count : (double) HandsCount / groupsWithHands.Sum(x => x.HitedHandsCount);
                RelativeHeight = 1;
            }

            // The cell starts where the earlier cells end, e.g. after widths 0.1 and 0.3 it starts
            // at 0.4.
            RelativeStartPointX = cellsBefore.Sum(x => x.RelativeWidth);
        }
    }
}
