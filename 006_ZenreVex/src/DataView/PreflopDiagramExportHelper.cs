using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.DataView.Services;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The "Copy ..." items of a preflop diagram's context menu: its cells as range text for a
    /// solver (CardrunnersEV or SimplePostflop), or its numbers. A cell's weight is how often its
    /// hands were played, per combination, against the most played cell (which weighs 1).
    /// </summary>
    public static class PreflopDiagramExportHelper
    {
        /// <summary>
        /// The hands count of each cell, as the diagram lays them out: 13 lines of 13
        /// tab-separated numbers.
        /// </summary>
        public static StringBuilder ExportNumbers(List<PreflopDiagramCellRenderData> cells)
        {
            var counts = new int[13, 13];
            foreach (var cell in cells)
                counts[cell.Row, cell.Column] = cell.BaseFilterHandsCount;

            var sb = new StringBuilder();
            for (int row = 0; row < 13; row++)
                sb.AppendLine(string.Join("\t", Enumerable.Range(0, 13).Select(column => counts[row, column])));
            return sb;
        }

        /// <summary>
        /// Every cell with hands weighs what it was played.
        /// </summary>
        public static StringBuilder ExportOneCellOneWeight(List<PreflopDiagramCellRenderData> cells, ExportPreflopRangeFormats format)
        {
            var weighted = GetWeightedCells(cells, x => x.BaseFilterHandsCount);
            return GetExporter(format).Export(weighted.Select(x => x.Value));
        }

        /// <summary>
        /// The cells of one colour (of the raise hands, or of the calls) weigh the same: the mean
        /// of their weights.
        /// </summary>
        public static StringBuilder ExportOneColorOneWeight(List<PreflopDiagramCellRenderData> cells, bool isRaise, ExportPreflopRangeFormats format)
        {
            var weighted = GetWeightedCells(cells, x => isRaise ? x.RaiseHands.Count : x.CallHands.Count);
            foreach (var colorGroup in weighted.GroupBy(x => isRaise ? x.Key.RaiseColor : x.Key.CallColor))
            {
                double weight = colorGroup.Average(x => x.Value.Weight);
                foreach (var cell in colorGroup)
                    cell.Value.Weight = weight;
            }

            return GetExporter(format).Export(weighted.Select(x => x.Value));
        }

        private static List<KeyValuePair<PreflopDiagramCellRenderData, WeightedPreflopCell>> GetWeightedCells(
            List<PreflopDiagramCellRenderData> cells, Func<PreflopDiagramCellRenderData, int> handsCount)
        {
            var played = cells.Where(x => handsCount(x) > 0)
                .Select(x => new { RenderData = x, Cell = new PreflopRangeCellHoldem(x.CellNmb) })
                .Select(x => new { x.RenderData, x.Cell, Frequency = (double)handsCount(x.RenderData) / x.Cell.Weight })
                .ToList();
            double maxFrequency = played.Select(x => x.Frequency).DefaultIfEmpty(1).Max();

            return played.Select(x => new KeyValuePair<PreflopDiagramCellRenderData, WeightedPreflopCell>(
                x.RenderData, new WeightedPreflopCell { Cell = x.Cell, Weight = x.Frequency / maxFrequency })).ToList();
        }

        private static ISolverExporter GetExporter(ExportPreflopRangeFormats format)
        {
            return format == ExportPreflopRangeFormats.CardrunnersEV ? new CrevSolverExporter() : new SimplePostflopSolverExporter();
        }
    }
}
