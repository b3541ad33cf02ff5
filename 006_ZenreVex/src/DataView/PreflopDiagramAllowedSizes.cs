/*
 * Holds the fixed catalogue of preflop diagram sizes and answers lookups over it. Each entry pairs
 * an Id with an edge length and display options. The static constructor orders the list by edge,
 * so a list position is a size rank, and the next, previous and minimum lookups step through the
 * list by index. Ids are lookup keys only and do not follow edge order.
 */
namespace ZenreVex.DataView
{
    #region Using Directives

    using ZenreVex.Config;
    using ZenreVex.Model;

    using Poker;

    using global::Common;

    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    #endregion

    public static class PreflopDiagramAllowedSizes
    {
        #region Static Fields

        /// <summary>
        /// Every edge is a multiple of 26, so each of the 13 cells gets a whole size: 26 gives 2
        /// per cell and 468 gives 36. Ids must stay distinct, because PreflopDiagramBrushProvider
        /// adds them as dictionary keys.
        /// </summary>
        public static List<PreflopDiagramSize> Sizes = new List<PreflopDiagramSize>()
        {
            new PreflopDiagramSize() { Id = 1, Edge = 26, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false },
            new PreflopDiagramSize() { Id = 2, Edge = 52, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false },
            new PreflopDiagramSize() { Id = 8, Edge = 78, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false, CornerRadius = 4 },
            new PreflopDiagramSize() { Id = 3, Edge = 104, ShowCardMarkers = true, ShowGridLines = true },
            new PreflopDiagramSize() { Id = 4, Edge = 156, ShowCardMarkers = true, ShowGridLines = false },
            new PreflopDiagramSize() { Id = 5, Edge = 208, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 9 },
            new PreflopDiagramSize() { Id = 6, Edge = 312, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 14, CornerRadius = 3 },
            new PreflopDiagramSize() { Id = 7, Edge = 390, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 14, AbbreviationFontWeight = FontWeights.SemiBold, ShowHandsCounts = true, CornerRadius = 4 },
            new PreflopDiagramSize() { Id = 9, Edge = 468, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 19, AbbreviationFontWeight = FontWeights.SemiBold, HandsCountFontSizeReduced = 12, ShowHandsCounts = true, CornerRadius = 5 },
        };

        #endregion

        static PreflopDiagramAllowedSizes()
        {
            // The index-based lookups depend on this ascending order: GetMinSize and the next and
            // previous steps all rely on it.
            Sizes.SortBy(x => x.Edge);
        }

        public static PreflopDiagramSize GetPreflopDiagramSize(int id)
        {
            // Returns null when no entry has the given id.
            return Sizes.FirstOrDefault(x => x.Id == id);
        }

        public static PreflopDiagramSize GetMaxSize()
        {
            return Sizes.WithMaxValue(x => x.Edge);
        }

        public static PreflopDiagramSize GetMinSize()
        {
            // This holds only because the static constructor sorted the list by edge.
            return Sizes[0];
        }

        public static PreflopDiagramSize GetNextSizeByEdge(double edge)
        {
            // FindIndex gives -1 when no edge matches, which becomes index 0 here, so an unknown
            // edge yields the smallest size rather than null. For example, edge 104 is at index 3,
            // so the result is the 156 entry; edge 468 is last, so the result is null.
            int idx = Sizes.FindIndex(x => x.Edge.IsAlmostEqual(edge, 0.000001)) + 1;

            return idx < Sizes.Count ? Sizes[idx] : null;
        }

        public static PreflopDiagramSize GetPreviosSizeByEdge(double edge)
        {
            // An unknown edge gives -2 here, so the result is null, the same as asking for the
            // size below the smallest one.
            int idx = Sizes.FindIndex(x => x.Edge.IsAlmostEqual(edge, 0.000001)) - 1;

            return idx >= 0 ? Sizes[idx] : null;
        }

        public static PreflopDiagramSize GetNearestSize(double edge)
        {
            // Picks the entry with the smallest absolute difference: 100 gives the 104 entry and
            // 500 gives the 468 entry.
            return Sizes.WithMinValue(x => System.Math.Abs(edge - x.Edge));
        }
    }
}
