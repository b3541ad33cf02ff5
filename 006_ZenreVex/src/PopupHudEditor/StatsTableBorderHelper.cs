/*
 * Computes a table cell's border thickness from a border option and the grid positions of the
 * other cells. A cell counts as a neighbour on one side when its edge lies exactly on this cell's
 * edge on that side and their spans on the other axis overlap. GetBorderThickness runs all four
 * side tests against every other cell, then turns the border type into per-side flags scaled by
 * the edge value: Outer keeps sides without a neighbour, Inner keeps sides with one, and the
 * single-side types keep one outer side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableBorderHelper
    {
        /// <summary>
        /// All returns a uniform border before any neighbour scan; a border type matched by no
        /// branch reaches NotImplementedException.
        /// </summary>
        public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IList<StatsTableCellViewModel> cells, BorderOptions options)
        {
            if (options.BorderType == BorderTypes.All)
                return new Thickness(options.EdgeValue);

            var hasCellLeftNeighbour = false;
            var hasCellTopNeighbour = false;
            var hasCellRightNeighbour = false;
            var hasCellBottomNeighbour = false;

            // Each flag, once true, stays true, so one matching cell is enough for its side.
            foreach (var otherCell in cells.NotEqual(cell))
            {
                hasCellLeftNeighbour = hasCellLeftNeighbour || IsCellNeighbourOnLeft(cell, otherCell);
                hasCellTopNeighbour = hasCellTopNeighbour || IsCellNeighbourOnTop(cell, otherCell);
                hasCellRightNeighbour = hasCellRightNeighbour || IsCellNeighbourOnRight(cell, otherCell);
                hasCellBottomNeighbour = hasCellBottomNeighbour || IsCellNeighbourOnBottom(cell, otherCell);
            }

            if (options.BorderType == BorderTypes.Outer)
            {
                // Example: with a neighbour only on the right, Outer flags left, top and bottom,
                // and Inner flags only the right.
                return ThicknessHelper.Create(!hasCellLeftNeighbour,
                    !hasCellTopNeighbour,
                    !hasCellRightNeighbour,
                    !hasCellBottomNeighbour)
                    .Multiply(options.EdgeValue);
            }
            else if (options.BorderType == BorderTypes.LeftOnly)
            {
                // Single-side types keep only that side's Outer flag; the other three sides are
                // passed as false.
                return ThicknessHelper.Create(!hasCellLeftNeighbour,
                    false,
                    false,
                    false)
                    .Multiply(options.EdgeValue);
            }
            else if (options.BorderType == BorderTypes.TopOnly)
            {
                return ThicknessHelper.Create(false,
                    !hasCellTopNeighbour,
                    false,
                    false)
                    .Multiply(options.EdgeValue);
            }
            else if (options.BorderType == BorderTypes.RightOnly)
            {
                return ThicknessHelper.Create(false,
                    false,
                    !hasCellRightNeighbour,
                    false)
                    .Multiply(options.EdgeValue);
            }
            else if (options.BorderType == BorderTypes.BottomOnly)
            {
                return ThicknessHelper.Create(false,
                    false,
                    false,
                    !hasCellBottomNeighbour)
                    .Multiply(options.EdgeValue);
            }
            else if (options.BorderType == BorderTypes.Inner)
            {
                return ThicknessHelper.Create(hasCellLeftNeighbour,
                    hasCellTopNeighbour,
                    hasCellRightNeighbour,
                    hasCellBottomNeighbour)
                    .Multiply(options.EdgeValue);
            }
            else if (options.BorderType == BorderTypes.NoBoder)
            {
                // No border at all, whatever the neighbours.
                return new Thickness();
            }


            throw new NotImplementedException();
        }

        /// <summary>
        /// The other cell's right edge, Column plus ColumnSpan, must equal this cell's Column
        /// (column 1 span 2 touches column 3), and the row test passes when either Range check
        /// holds: Overlaps with tolerance 1e-05 or IsOverlappedBy with 0.
        /// </summary>
        public static bool IsCellNeighbourOnLeft(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return (possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan == cell.Column) && (

                new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 1e-05) ||
                new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0)
                );
        }

        /// <summary>
        /// Same as the left test on the other axis: the other cell's bottom edge must equal this
        /// cell's Row, with overlapping column ranges.
        /// </summary>
        public static bool IsCellNeighbourOnTop(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return (possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan == cell.Row) && (
                    new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 1e-05) ||
                    new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0)
                );
        }

        /// <summary>
        /// This cell's right edge must equal the other cell's Column, with overlapping row ranges.
        /// </summary>
        public static bool IsCellNeighbourOnRight(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return (cell.Column + cell.ColumnSpan == possibleNeighbourCell.Column) && (
                      new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 1e-05) ||
                      new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan), 0)
                  );
        }

        /// <summary>
        /// This cell's bottom edge must equal the other cell's Row, with overlapping column ranges.
        /// </summary>
        public static bool IsCellNeighbourOnBottom(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
        {
            return (cell.Row + cell.RowSpan == possibleNeighbourCell.Row) && (
                    new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 1e-05) ||
                    new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan), 0)
                );
        }
    }
}
