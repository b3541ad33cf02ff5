/*
 * Builds the display data for one cell of a preflop diagram laid out as 13 by 13 cells. The
 * constructor derives the cell's row and column from its number. It colours the raise and call
 * parts by each frequency relative to its average, and sets whether the cell draws both parts or
 * only one. When the size calls for it, it also prepares the hands-count text and font size.
 * Afterwards the public fields are read by the drawing code, and the members below report the cell
 * number, count hands under the raise/call filter and list every hand id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PreflopDiagramCellRenderData
    {
        private readonly bool? isRaiseFilter;

        private const string DefaultCallForeground = "White";
        private const string DefaultRaiseForeground = "White";

        public List<int> RaiseHands;
        public List<int> CallHands;
        public NicknameRoom Player;
        public bool IsDoubleCell;
        public bool IsRaiseOnlyCell;
        public bool IsCallOnlyCell;
        public string CallColor;
        public string RaiseColor;
        public string CallHandsCountString;
        public string RaiseHandsCountString;
        public string CallHandsCountBrush;
        public string RaiseHandsCountBrush;
        public double RaiseHandsCountFontSize;
        public double CallHandsCountFontSize;
        public int Column;
        public int Row;
        public PreflopDiagramSize Size;
        public double CellEdge;
        public bool HasDataToExport;

        /// <summary>
        /// The cell cellNmb (0..168) of a diagram of the given size: its raise and call hands,
        /// each coloured by the config's colour ranges (the diagram config without one) for its
        /// frequency in percent of the average frequency of its kind (hands per combination).
        /// A double cell draws raises and calls apart; otherwise a cell with raises is drawn as
        /// raises only.
        /// </summary>
        public PreflopDiagramCellRenderData(byte cellNmb, List<int> raiseHands, List<int> callHands, double callAverage, double raiseAverage, bool? isRaiseFilter,
            NicknameRoom player, bool isDoubleCell, PreflopDiagramSize size, ConfigPreflopDiagram config)
        {
            // A null config falls back to the shared ConfigPreflopDiagram instance.
            config = config ?? ConfigPreflopDiagram.I;
            this.isRaiseFilter = isRaiseFilter;
            RaiseHands = raiseHands;
            CallHands = callHands;
            Player = player;
            Size = size;
            Row = PreflopDiagramHelper.GetRow(cellNmb);
            Column = PreflopDiagramHelper.GetColumn(cellNmb);
            // Each side holds 13 cells, so an Edge of 260 gives a cell edge of 20.
            CellEdge = size.Edge / 13.0;
            IsDoubleCell = isDoubleCell;
            // These flags are mutually exclusive. A non-double cell with no hands at all has both
            // of them false.
            IsRaiseOnlyCell = !isDoubleCell && raiseHands.Count > 0;
            IsCallOnlyCell = !isDoubleCell && raiseHands.Count == 0 && callHands.Count > 0;
            HasDataToExport = raiseHands.Count + callHands.Count > 0;

            // Colour input example: weight 4, 2 raise hands and raiseAverage 0.25 give 100 × 2 / 4
            // / 0.25 = 200, which is then looked up in the raise colour ranges.
            int weight = PreflopDiagramHelper.GetCellWeight(cellNmb);
            if (raiseHands.Count > 0)
                RaiseColor = config.RaiseColorRanges.GetColor(100.0 * raiseHands.Count / weight / raiseAverage);
            if (callHands.Count > 0)
                CallColor = config.CallColorRanges.GetColor(100.0 * callHands.Count / weight / callAverage);
            // A part with no hands stays Transparent, so it is never null for the renderer.
            RaiseColor = RaiseColor ?? "Transparent";
            CallColor = CallColor ?? "Transparent";

            if (size.ShowHandsCounts)
            {
                // A double cell uses the reduced size if it is positive; otherwise the size is a
                // third of the cell edge, e.g. 10 for an edge of 30.
                double fontSize = isDoubleCell && size.HandsCountFontSizeReduced > 0 ? size.HandsCountFontSizeReduced : CellEdge / 3;
                // The count strings stay null for a part with no hands, so no text is produced for
                // it.
                if (raiseHands.Count > 0)
                    RaiseHandsCountString = FormatHandsCount(raiseHands.Count, isDoubleCell);
                if (callHands.Count > 0)
                    CallHandsCountString = FormatHandsCount(callHands.Count, isDoubleCell);
                RaiseHandsCountBrush = DefaultRaiseForeground;
                CallHandsCountBrush = DefaultCallForeground;
                RaiseHandsCountFontSize = fontSize;
                CallHandsCountFontSize = fontSize;
            }
        }

        public int CellNmb
        {
            // Recomputed from Row and Column on each read rather than stored.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PreflopDiagramHelper.GetCellNmb(this.Row, this.Column); }
        }

        public bool? IsRaiseFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.isRaiseFilter; }
        }

        /// <summary>
        /// With no filter, this sums raise and call hands; true counts only raises and false counts
        /// only calls. A null list counts as 0.
        /// </summary>
        public int BaseFilterHandsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.IsRaiseFilter == null)
                {
                    return (this.RaiseHands?.Count ?? 0) + (this.CallHands?.Count ?? 0);
                }

                return this.IsRaiseFilter.Value ? this.RaiseHands?.Count ?? 0 : this.CallHands?.Count ?? 0;
            }
        }

        /// <summary>
        /// allowZero receives isDoubleCell. Double cells switch to the infinity sign at 1000, e.g.
        /// 999 shows "999" and 1000 shows "∞", while other cells switch at 10000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FormatHandsCount(int playHandsCount, bool allowZero)
        {
            if (allowZero)
            {
                if (playHandsCount >= 1000)
                {
                    return "∞";
                }
            }
            else
            {
                if (playHandsCount >= 10000)
                {
                    return "∞";
                }
            }

            return playHandsCount.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lazily yields the call hands and then the raise hands, skipping a null list. Ids present
        /// in both lists are yielded twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetAllHandsIds()
        {
            if (this.CallHands != null)
            {
                foreach (var handId in this.CallHands)
                {
                    yield return handId;
                }
            }

            if (this.RaiseHands != null)
            {
                foreach (var handId in this.RaiseHands)
                {
                    yield return handId;
                }
            }
        }
    }
}
