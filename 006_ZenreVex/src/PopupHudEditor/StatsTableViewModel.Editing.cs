/*
 * Implements the editing commands of a stats table grid: copying and pasting cell styles and
 * blocks of cells through the shared Buffer, clearing cells, mass cloning, and inserting or
 * deleting rows and columns while keeping spanning cells consistent. Most public edits wrap their
 * work in an UndoTransaction so the whole change undoes as one step. Row and column edits resize
 * the grid first, then adjust spans of wide cells, remove or create cells, and finally move cells
 * with ShiftCells, which records the opposite shift for undo. PasteCells expects cells that
 * CopyCells stored relative to a (0,0) origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public void PasteStyleExecute()
        {
            using (new UndoTransaction(UndoRedoManager, "PasteStyle"))
            {
                // A null result means the Buffer holds no CellStyle, and the transaction then
                // closes with no changes.
                CellStyle style = Buffer.GetData<CellStyle>();
                if (style != null)
                {
                    // Only cells without a Tool take the style, and each gets its own clone so
                    // pasted cells never share one style object.
                    foreach (StatsTableCellViewModel cellVM in SelectedCells.Where(item => item.Tool == null))
                    {
                        cellVM.ApplyStyle(style.CloneByProto());
                    }
                }
            }
        }

        public void CopyStyleExecute()
        {
            // The style is cloned before it is stored, so later edits to the focused cell do not
            // change what a paste applies.
            Buffer.SetData(new ObjectCopierProto().Clone(FocusedCell.GetStyle()));
        }

        public void DeleteColumnExecute()
        {
            int column = FocusedCell.Column;
            int row = FocusedCell.Row;
            DeleteColumn(FocusedCell.Column);
            // After the deletion the same position may be gone, for example when the last column
            // was removed, so focus falls back to the cell one column to the left.
            StatsTableCellViewModel cell = GetCell(column, row) ?? GetCell(column - 1, row);
            if (cell != null)
            {
                cell.IsFocused = true;
            }
        }

        public void DeleteRowExecute()
        {
            // With no focused cell there is no row to delete, so the command does nothing.
            if (FocusedCell == null)
                return;
            int column = FocusedCell.Column;
            int row = FocusedCell.Row;
            DeleteRow(FocusedCell.Row);
            // When the deleted row was the last one, focus moves to the cell one row above.
            StatsTableCellViewModel cell = GetCell(column, row) ?? GetCell(column, row - 1);
            if (cell != null)
            {
                cell.IsFocused = true;
            }
        }

        public void MassCloneExecute()
        {
            MassCloneDialogResult result = Workflow.Get<IMassCloneDialogService>().ShowDialog(this.GetSelectedFilterIds().Distinct().ToList());
            // A null result is treated as the dialog having been cancelled, and nothing is cloned.
            if (result != null)
            {
                using (new UndoTransaction(UndoRedoManager, "Mass Clone"))
                {
                    MassCloneHelper manager = new MassCloneHelper();
                    manager.CloneSelectedCellsInserted(this, result);
                }
            }
        }

        public void ClearCells(IEnumerable<StatsTableCellViewModel> cells)
        {
            using (new UndoTransaction(UndoRedoManager, "Clear cells"))
            {
                // Every Delete runs inside one transaction, so clearing many cells undoes in a
                // single step.
                cells.ForEach(cell => cell.Delete());
            }
        }

        public void CopyCells(IList<StatsTableCellViewModel> cells, bool toCut = false)
        {
            // Min throws InvalidOperationException on an empty list, so callers must pass at least
            // one cell.
            int minColumn = cells.Min(c => c.Column);
            int minRow = cells.Min(c => c.Row);
            var copyCells = cells.Select(c => c.GetCopyCell()).ToList();
            // Copies are normalized to the block's top-left corner: cells at (3,2), (4,2) and
            // (3,5) become (0,0), (1,0) and (0,3), while the original offset, the cut flag and
            // this table travel with them in the Buffer.
            copyCells.ForEach(c => c.Column -= minColumn);
            copyCells.ForEach(c => c.Row -= minRow);
            Buffer.SetData(new CopyStatsTableCellsData(copyCells, toCut, this, minColumn, minRow));
        }

        public void PasteCells(IList<StatsTableCell> cells)
        {
            using (new UndoTransaction(UndoRedoManager, "Paste cells"))
            {
                // Width and height are the largest relative anchor positions, not counts, so a
                // block holding only a cell at (0,0) gives maxColumn equal to the focused column.
                int width = cells.Max(c => c.Column);
                int height = cells.Max(c => c.Row);
                int currentColumn = FocusedCell.Column;
                int currentRow = FocusedCell.Row;
                int maxColumn = currentColumn + width;
                int maxRow = currentRow + height;
                for (int row = currentRow; row <= maxRow; row++)
                {
                    // A row is inserted at each target row whose strip from currentColumn to
                    // maxColumn is not all default cells (as IsCellsDefault judges it), pushing
                    // existing content down instead of overwriting it.
                    if (!IsCellsDefault(currentColumn, row, maxColumn, row) && row <= RowsCount)
                    {
                        AddRow(row);
                    }
                }
                // The grid then grows until maxRow is a valid index; with maxRow 5 and RowsCount 4
                // this loop runs twice, leaving six rows.
                while (maxRow + 1 > RowsCount)
                {
                    AddRow(RowsCount - 1);
                }
                while (maxColumn + 1 > ColumnsCount)
                {
                    AddColumn(ColumnsCount - 1);
                }
                foreach (StatsTableCell cell in cells)
                {
                    StatsTableCellViewModel cellVm = new StatsTableCellViewModel(this, cell.CloneByProto(),
                        UndoRedoManager, false);
                    // The copied relative position plus the focused cell's position gives the
                    // target, so a copy at (1,0) pasted with focus on (2,3) lands at (3,3).
                    cellVm.Column += currentColumn;
                    cellVm.Row += currentRow;
                    // При пасте надо удалить ячейки размера 1x1
                    if (cellVm.ColumnSpan == 1 && cellVm.RowSpan == 1)
                    {
                        // A 1x1 cell only needs the single cell at its position removed.
                        RemoveCell(GetCell(cellVm.Column, cellVm.Row));
                    }
                    // При пасте надо удалить все ячейки, которые пересекаются с новой ячейкой
                    else
                    {
                        Cells.Where(x => x.Intersected(cellVm))
                            .ToList()
                            .ForEach(RemoveCell);
                    }
                    // The new cell is added after its target area has been cleared, so cells never
                    // overlap.
                    AddCell(cellVm, true);
                }
            }
        }

        public void AddColumn(int index)
        {
            using (new UndoTransaction(UndoRedoManager, "Add column"))
            {
                SetColumnsCount(ColumnsCount + 1);
                // Сдвигаем ячейки до добавленной колонки вправо
                ShiftCells(index, 0, 1, 0);
                List<StatsTableCellViewModel> wide = Cells.Where(x => x.ColumnSpan > 1).ToList();
                List<StatsTableCellViewModel> cellsWideProcessed = new List<StatsTableCellViewModel>();
                for (int i = 0; i < RowsCount; i++)
                {
                    // Only a wide cell anchored immediately left of the new column, in this row,
                    // is stretched to cover it; otherwise the new column gets a fresh empty text
                    // cell.
                    StatsTableCellViewModel cell = wide.FirstOrDefault(c => c.Row == i && c.Column == index - 1 && c.Column <= index);
                    // The processed list keeps one cell from being stretched twice.
                    if (cell != null && !cellsWideProcessed.Contains(cell))
                    {
                        cell.IncrementColumnSpan();
                        cellsWideProcessed.Add(cell);
                    }
                    else if (cell != null)
                    {
                        continue;
                    }
                    else
                    {
                        AddCell(new StatsTableCellViewModel(this, new StatsTableCell(index, i, new TextCellContent()), UndoRedoManager, false), true);
                    }
                }
            }
        }

        public void DeleteColumn(int index)
        {
            using (new UndoTransaction(UndoRedoManager, "Delete column"))
            {
                // Удаляем столбец
                SetColumnsCount(ColumnsCount - 1);

                // Делаем учет wide ячеек, сдвигаем по 1 вместо 2 - увеличиваем span нужным ячейкам
                // либо удаляем их в зависимости от индекса
                GetWideCells().Where(x => x.Column + x.ColumnSpan <= index + 1).ForEach(x => x.DecrementColumnSpan());
                UndoRedoManager.Push(f => f.DeleteColumn(index), this, "");

                // Обновляем ячейки
                Cells.Where(x => Math.Max(x.Column, index) < Math.Min(x.Column + x.ColumnSpan, index + 2)).ToList()
                    .ForEach(c => RemoveCell(c));

                // Сдвигаем ячейки до удаленной колонки влево
                ShiftCells(index + 1, 0, -1, 0);
            }
        }

        public void DeleteColumns(List<int> indexes)
        {
            int count = indexes.Count;
            int maxColumn = indexes.Max();
            using (new UndoTransaction(UndoRedoManager, "Delete Columns"))
            {
                SetColumnsCount(ColumnsCount - count);
                // Cells are removed by their anchor column alone, from the smallest to the largest
                // deleted index, including any columns between them that are not in the list.
                Cells.Where(x => x.Column >= indexes.Min() && x.Column <= maxColumn).ToList()
                    .ForEach(c => RemoveCell(c));
                indexes.SortBy(lin => lin);
                IEnumerable<StatsTableCellViewModel> wide = GetWideCells();
                foreach (int index in indexes)
                {
                    wide.Where(x => x.Column + x.ColumnSpan <= index + 1)
                        .ForEach(x => x.DecrementColumnSpan());
                }
                // Shifting from the largest index down keeps earlier shifts from moving cells that
                // a later threshold refers to: with indexes 2 and 5, columns from 6 move left
                // first, then columns from 3, so a cell at column 6 ends at column 4.
                indexes.OrderByDescending(c => c).ToList().ForEach(c => ShiftCells(c + 1, 0, -1, 0));
            }
        }

        public void AddRow(int index)
        {
            // Index may equal RowsCount, which appends a row after the last one; anything larger
            // throws.
            if (index > RowsCount)
                throw new InvalidOperationException($"Trying to add row with {nameof(index)} = {index} into table with RowCount = {RowsCount}");
            using (new UndoTransaction(UndoRedoManager, "Add row"))
            {
                // Добавляем строку
                SetRowsCount(RowsCount + 1);

                // Сдвигаем ячейки до добавленной строки вниз
                ShiftCells(0, index, 0, 1);

                // Создаём дефралтную строку
                List<StatsTableCellViewModel> wide = Cells.Where(x => x.RowSpan > 1).ToList();
                List<StatsTableCellViewModel> rowWide = new List<StatsTableCellViewModel>();

                for (int i = 0; i < ColumnsCount; i++)
                {
                    // Mirrors AddColumn: a wide cell anchored in the row just above the new row,
                    // in this column, has its row span increased to cover it; otherwise an empty
                    // text cell fills the slot.
                    StatsTableCellViewModel cell = wide.FirstOrDefault(c => c.Column == i && (c.Row == index - 1));
                    if (cell != null && !rowWide.Contains(cell))
                    {
                        cell.IncrementRowSpan();
                        rowWide.Add(cell);
                    }
                    else if (cell != null)
                    {
                        continue;
                    }
                    else
                    {
                        AddCell(new StatsTableCellViewModel(this, new StatsTableCell(i, index, new TextCellContent()), UndoRedoManager, false), true);
                    }
                }
            }
        }

        public void DeleteRow(int index)
        {
            using (new UndoTransaction(UndoRedoManager, "Delete row"))
            {
                // Удаляем строку
                SetRowsCount(RowsCount - 1);

                // Делаем учет wide ячеек, сдвигаем по 1 вместо 2 - увеличиваем span нужным ячейкам
                // либо удаляем их в зависимости от индекса
                GetWideCells().Where(x => x.Row + x.RowSpan <= index + 1).ForEach(x => x.DecrementRowSpan());
                UndoRedoManager.Push(f => f.DeleteRow(index), this, "");

                // Обновляем ячейки
                Cells.Where(x => Math.Max(x.Row, index) < Math.Min(x.Row + x.RowSpan, index + 2))
                    .ToList()
                    .ForEach(c => RemoveCell(c));

                // Сдвигаем ячейки после удаленной строки вверх
                ShiftCells(0, index + 1, 0, -1);
            }
        }

        public void DeleteRows(List<int> indexes)
        {
            int count = indexes.Count;
            int maxRow = indexes.Max();
            using (new UndoTransaction(UndoRedoManager, "Delete Rows"))
            {
                SetRowsCount(RowsCount - count);

                // Обновляем ячейки
                Cells.Where(x => x.Row >= indexes.Min() && x.Row <= maxRow)
                    .ToList()
                    .ForEach(c => RemoveCell(c));

                // Делаем учет wide ячеек, сдвигаем по 1 вместо 2 - увеличиваем span нужным ячейкам
                // либо удаляем их в зависимости от индекса
                indexes.SortBy(lin => lin);
                IEnumerable<StatsTableCellViewModel> wide = GetWideCells();
                foreach (int index in indexes)
                {
                    wide.Where(x => x.Row + x.RowSpan <= index + 1)
                        .ForEach(x => x.DecrementRowSpan());
                }
                // Shifting from the largest index down keeps earlier shifts from moving cells that
                // a later threshold refers to, as in DeleteColumns.
                indexes.OrderByDescending(c => c).ToList().ForEach(c => ShiftCells(0, c + 1, 0, -1));
            }
        }

        // Сдвигаем все ячейки справа от startColumn на dx и все ячейки снизу от startRow на dy
        public void ShiftCells(int startColumn, int startRow, int dx, int dy)
        {
            // The inverse shift is pushed before any cell moves, so undo moves the same cells back
            // by -dx and -dy.
            UndoRedoManager.Push(f => f.ShiftCells(startColumn, startRow, -dx, -dy), this, "");
            // Both conditions must hold, so passing 0 for startRow gives a pure column shift and 0
            // for startColumn a pure row shift.
            foreach (StatsTableCellViewModel cell in Cells.Where(c => c.Column >= startColumn && c.Row >= startRow))
            {
                cell.Column += dx;
                cell.Row += dy;
            }
        }
    }
}
