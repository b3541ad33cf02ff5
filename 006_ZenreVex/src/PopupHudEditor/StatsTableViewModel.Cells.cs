/*
 * Manages the table's grid of cells: adding and removing them, merging and unmerging spanned
 * cells, finding them by grid position or rectangle, selecting them, and shifting their padding
 * when the table is resized. InsertCell and RemoveCell are the two primitives. Each one attaches
 * or detaches the cell's event handlers, pushes the opposite operation onto UndoRedoManager and
 * raises RaiseCellAddedOrRemoved. AddCell, ReplaceCell, RemoveCellConsiderSpan, MergeCells and
 * UnmergeCells all build on those two. Merge and unmerge wrap their many single steps in one
 * UndoTransaction. A cell covers columns Column through Column+ColumnSpan-1 and rows Row through
 * Row+RowSpan-1.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>,
        IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public void RemoveCell(StatsTableCellViewModel cell)
        {
            if (cell == null)
                return;

            // The position is captured before removal so that undo can put the same instance back
            // at the same index.
            var index = Cells.IndexOf(cell);

            // RaisePreviewCellDeleted runs while the cell is still in Cells and subscribed; RaiseCellAddedOrRemoved runs after it is gone.
            RaisePreviewCellDeleted(cell);

            // The cell is deselected while its handlers are still attached; the handlers are
            // detached after it leaves Cells.
            cell.IsSelected = false;
            Cells.Remove(cell);
            cell.GotFocus -= Cell_GotFocus;
            cell.LostFocus -= Cell_LostFocus;
            cell.Selected -= Cell_SelectedChanged;
            cell.Unselected -= Cell_SelectedChanged;
            cell.DisplayOptionsChanged -= Cell_DisplayOptionsChanged;
            cell.IsHighLightedChanged -= Cell_IsHighLightedChanged;
            HighlightedCells.RemoveIfExists(cell);
            dragOverHighlightedCells.RemoveIfExists(cell);

            // Undo re-inserts this same instance through InsertCell, which attaches its handlers
            // again.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(vm => vm.InsertCell(index, cell)), this, "");

            RaiseCellAddedOrRemoved(cell);
        }

        /// <summary>
        /// Removes a cell and refills with new default cells every position of its span that lies
        /// past maxRemovingColumn or maxRemovingRow, then returns those new cells. For example, a
        /// 3x2 cell at column 2, row 1 with both limits at its own column and row leaves only (2,1)
        /// unfilled; the other five positions each get a new cell.
        /// </summary>
        public List<StatsTableCellViewModel> RemoveCellConsiderSpan(StatsTableCellViewModel cellToRemove, int maxRemovingColumn,
            int maxRemovingRow)
        {
            var additionalCells = new List<StatsTableCellViewModel>();
            // A 1x1 cell has nothing to refill, so it is simply removed and an empty list is
            // returned.
            if (cellToRemove.ColumnSpan != 1 || cellToRemove.RowSpan != 1)
            {
                for (var column = cellToRemove.Column;
                    column <= cellToRemove.Column + cellToRemove.ColumnSpan - 1;
                    column++)
                {
                    for (var row = cellToRemove.Row; row <= cellToRemove.Row + cellToRemove.RowSpan - 1; row++)
                    {
                        if (column > maxRemovingColumn || row > maxRemovingRow)
                        {
                            // New cells are added before the spanning cell is removed, so for a
                            // moment they overlap it.
                            additionalCells.Add(AddCell(CreateNewCell(column, row)));
                        }
                    }
                }
                RemoveCell(cellToRemove);
            }
            else
            {
                RemoveCell(cellToRemove);
            }

            return additionalCells;
        }

        public StatsTableCellViewModel AddCell(StatsTableCellViewModel cell, bool pushUndo = true)
        {
            return InsertCell(Cells.Count, cell, pushUndo);
        }

        public StatsTableCellViewModel InsertCell(int index, StatsTableCellViewModel cell, bool pushUndo = true)
        {
            // An out-of-range index inserts nothing, pushes no undo and attaches no handlers, but
            // the cell is still returned.
            if (Cells.Count < index || index < 0)
                return cell;

            // Callers pass pushUndo false to insert without recording a removal step.
            if (pushUndo)
            {
                UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(vm => vm.RemoveCell(cell)), this, "");
            }

            cell.GotFocus += Cell_GotFocus;
            cell.LostFocus += Cell_LostFocus;
            cell.Selected += Cell_SelectedChanged;
            cell.Unselected += Cell_SelectedChanged;
            cell.DisplayOptionsChanged += Cell_DisplayOptionsChanged;
            cell.IsHighLightedChanged += Cell_IsHighLightedChanged;

            Cells.Insert(index, cell);
            cell.Parent = this;

            RaiseCellAddedOrRemoved(cell);
            return cell;
        }

        /// <summary>
        /// Merges cells
        /// </summary>
        /// <param name="cells">Cells shoud form a rectangle</param>
        public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cells)
        {
            // The top-left cell is the one with the smallest Row+Column. If the cells do not form
            // a rectangle, nothing changes and that cell is still returned.
            var topLeftCell = cells.WithMinValue(cell => cell.RowPlusColumn);
            if (IsCellsMakeRectangle(cells))
            {
                using (new UndoTransaction(UndoRedoManager, "Merge cells"))
                {
                    var bottomRightCell = cells.WithMaxValue(cell => cell.ColumnPlusRow);
                    // The span reaches the far edge of the bottom-right cell, including that
                    // cell's own span. Example: top-left at column 1, bottom-right at column 3
                    // with span 1 gives 3+1-1-1+1 = 3 columns.
                    topLeftCell.SetColumnSpan(bottomRightCell.Column + bottomRightCell.ColumnSpan -
                                              1 - topLeftCell.Column + 1);
                    topLeftCell.SetRownSpan(bottomRightCell.Row + bottomRightCell.RowSpan - 1 - topLeftCell.Row +
                                            1);

                    // Every other cell is removed inside the transaction, so a single undo
                    // restores the whole merge.
                    cells.Where(cell => cell != topLeftCell)
                        .ForEach(RemoveCell);
                }
            }

            return topLeftCell;
        }

        public List<StatsTableCellViewModel> UnmergeCells(IList<StatsTableCellViewModel> cells)
        {
            using (new UndoTransaction(UndoRedoManager, "UnmergeCells"))
            {
                var unmergedCells = new List<StatsTableCellViewModel>();
                // Only spanning cells are processed. With its own column and row as the limits,
                // RemoveCellConsiderSpan refills every covered position except the anchor. The
                // same instance is then shrunk to 1x1 and re-inserted. The result holds both the
                // new cells and the reset originals.
                foreach (var cell in cells.Where(cell => cell.ColumnSpan > 1 || cell.RowSpan > 1))
                {
                    unmergedCells.AddRange(
                        RemoveCellConsiderSpan(cell, cell.Column, cell.Row));

                    cell.SetColumnSpan(1);
                    cell.SetRownSpan(1);
                    InsertCell(GetEstimatedCellIndex(cell.Column, cell.Row), cell);
                    unmergedCells.Add(cell);
                }

                return unmergedCells;
            }
        }

        /// <summary>
        /// Walks Cells in order and returns the index just after the cell whose span ends directly
        /// above the target. For row 0, it returns the index after a cell in the previous column
        /// whose bottom runs past RowsCount. Otherwise it returns the end. Example: a cell at
        /// column 2, row 1 with span 2 at index 4 gives target (2,3) index 5.
        /// </summary>
        public int GetEstimatedCellIndex(int column, int row)
        {
            int index = 0;
            foreach (var cell in Cells)
            {
                if (column == cell.Column && row == cell.Row + cell.RowSpan)
                    return index + 1;

                if (cell.Row + cell.RowSpan > RowsCount)
                {
                    if (row == 0 && column == cell.Column + 1)
                        return index + 1;
                }

                index++;
            }

            return Cells.Count;
        }

        public StatsTableCellViewModel GetCell(int column, int row)
        {
            // Only the anchor position matches; a position covered by another cell's span yields
            // null.
            return Cells.FirstOrDefault(cells => cells.Column == column && cells.Row == row);
        }

        public StatsTableCellViewModel ReplaceCell(StatsTableCellViewModel cell)
        {
            // Every cell overlapping the new cell's area is removed, each with its own undo step,
            // before the new cell is added.
            GetCells(new IntRect(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)).ToList().ForEach(RemoveCell);
            AddCell(cell);
            return cell;
        }

        public void SelectCell(int column, int row, bool toSelect = true)
        {
            SelectCell(GetCell(column, row), toSelect);
        }

        public void SelectCell(StatsTableCellViewModel cell, bool toSelect = true)
        {
            cell.IsSelected = toSelect;
        }

        public void SelectCells(int minColumn, int minRow, int maxColumn, int maxRow, bool toSelect = true)
        {
            // Inclusive overlap test: a spanning cell is included when any part of it falls inside
            // the range, not only its anchor.
            Cells.Where(cell => cell.Column <= maxColumn && cell.Row <= maxRow &&
                cell.Column + cell.ColumnSpan - 1 >= minColumn && cell.Row + cell.RowSpan - 1 >= minRow
                ).ToList().ForEach(cell => SelectCell(cell, toSelect));
        }

        public IEnumerable<StatsTableCellViewModel> GetCells(IntRect bounds)
        {
            // Right and Bottom are treated as one past the last column and row, hence the
            // subtraction.
            return GetCells(bounds.X, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
        }

        public IEnumerable<StatsTableCellViewModel> GetCells(int minColumn, int minRow, int maxColumn, int maxRow)
        {
            return Cells.Where(cell => cell.Column <= maxColumn && cell.Row <= maxRow &&
                cell.Column + cell.ColumnSpan - 1 >= minColumn && cell.Row + cell.RowSpan - 1 >= minRow
                );
        }

        public void UnselectAllCells()
        {
            // Iterates over a copy while deselecting, then clears the collection.
            SelectedCells.ToList().ForEach(cell => cell.IsSelected = false);
            SelectedCells.Clear();
        }

        public void OnSizeChanged(double widthDelta, double heightDelta)
        {
            foreach (var cell in Cells)
            {
                // Each cell takes an even share of half the delta on both opposite sides. Example:
                // width grows by 40 with 4 columns, so left and right padding each drop by 5. A
                // result that is not positive is discarded and the old padding kept.
                Thickness newPadding =
                    cell.Padding.Shift((-widthDelta / 2) / ColumnsCount, (-heightDelta / 2) / RowsCount,
                        (-widthDelta / 2) / ColumnsCount, (-heightDelta / 2) / RowsCount);
                if (newPadding.IsPositive())
                    cell.Padding = newPadding;
            }
        }

        public void OnWidthChanged(double widthDelta, Directions draggingSide)
        {
            foreach (var cell in Cells)
            {
                // Only the dragged side changes. Example: widthDelta 20, 2 columns, dragging Left
                // lowers left padding by 5.
                Thickness newPadding =
                    cell.Padding.Shift(draggingSide == Directions.Left ? (-widthDelta) / 2 / ColumnsCount : 0, 0,
                        draggingSide == Directions.Right ? (-widthDelta) / 2 / ColumnsCount : 0, 0);
                if (newPadding.IsPositive())
                    cell.Padding = newPadding;
            }
        }

        public void OnHeightChanged(double heightDelta, Directions draggingSide)
        {
            foreach (var cell in Cells)
            {
                // Same rule as OnWidthChanged, vertically, divided by RowsCount.
                Thickness newPadding =
                    cell.Padding.Shift(0, draggingSide == Directions.Top ? (-heightDelta) / 2 / RowsCount : 0, 0,
                        draggingSide == Directions.Bottom ? (-heightDelta) / 2 / RowsCount : 0);
                if (newPadding.IsPositive())
                    cell.Padding = newPadding;
            }
        }

        public StatsTableCellViewModel CreateNewCell(int column, int row)
        {
            return new StatsTableCellViewModel(this,
                new StatsTableCell(column, row,
                new TextCellContent()),
                UndoRedoManager, false);
        }

        public IEnumerable<StatsTableCellViewModel> GetWideCells()
        {
            return Cells.Where(c => c.IsWide());
        }

        public void SetColumnsCount(int count)
        {
            // The old count is captured before the push so that undo restores it; the undo call
            // goes through this method and records its own step.
            var buf = ColumnsCount;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(vm => vm.SetColumnsCount(buf)), this, "");
            ColumnsCount = count;
        }

        public void SetRowsCount(int count)
        {
            var buf = RowsCount;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(vm => vm.SetRowsCount(buf)), this, "");
            RowsCount = count;
        }

        public bool IsCellsDefault(int startColumn, int startRow, int endColumn, int endRow)
        {
            // Only anchors inside the range are checked, whatever their spans. An empty range
            // yields true, because All returns true for no elements.
            return Cells.Where(cell => cell.Column >= startColumn && cell.Row >= startRow && cell.Column <= endColumn && cell.Row <= endRow).All(c => c.IsDefaultCell);
        }

        public StatsTableCellViewModel FocusCell(int column, int row)
        {
            var cell = GetCell(column, row);
            cell.IsFocused = true;

            return cell;
        }

        public static StatsTableCellViewModel GetTopRightCell(IList<StatsTableCellViewModel> cells)
        {
            // Picks the smallest row first, then the largest column on that row.
            var top = cells.Min(cell => cell.Row);
            return cells.Where(cell => cell.Row == top).WithMaxValue(cell => cell.Column);
        }
    }
}
