/*
 * Supplies the command handlers of the stats table editor. These are CanExecute predicates and
 * Execute bodies for adding and deleting rows and columns, merging, unmerging, copy, cut, paste,
 * clearing and setting cell content. The file also holds the keyboard handling, the overlap check,
 * highlight tracking and alignment changes. Most handlers read FocusedCell or SelectedCells, which
 * they share with the rest of the class, and pass the real grid edits on to methods such as
 * AddColumn, DeleteRows, MergeCells and CopyCells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public static Size GetEstimatedTableSize(int columns, int rows)
        {
            // Each column counts as 25 plus the default cell's left and right padding, and each
            // row as 19 plus its top and bottom padding. With a padding of 2 on every side, 3
            // columns by 2 rows gives 3*29 = 87 wide and 2*23 = 46 high.
            return new Size(columns * (25 + StatsTableCell.Default.Padding.Left + StatsTableCell.Default.Padding.Right),
                rows * (19 + StatsTableCell.Default.Padding.Top + StatsTableCell.Default.Padding.Bottom));
        }

        public IEnumerable<int> GetFilterIds()
        {
            // Cells whose content does not implement IFilterContainer are skipped, and an id
            // appears once for each cell that carries it, so duplicates are kept.
            return Cells.Select(x => x.Content).OfType<IFilterContainer>().Select(x => x.FilterId);
        }

        public IEnumerable<int> GetSelectedFilterIds()
        {
            return SelectedCells.Select(x => x.Content).OfType<IFilterContainer>().Select(x => x.FilterId);
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The cells are cloned from the model, not from the view models, and the new table
            // shares this table's UndoRedoManager.
            return new StatsTableViewModel(massCloneHelper.CloneCells(GetModel().Cells, dialogResult, false), UndoRedoManager, parent);
        }

        public bool CheckOverlay()
        {
            // Either returns true or throws, so callers never see false.
            if (HasOverlayedCells())
            {
                throw new InvalidOperationException("Last operation caused overlay of two or more cells");
            }
            return true;
        }

        public bool HasOverlayedCells()
        {
            // Compares every unordered pair once, since j starts after i, and stops at the first
            // overlap found; an empty or one-cell table gives false.
            for (int i = 0; i < Cells.Count; i++)
            {
                var cell = Cells[i];
                for (int j = i + 1; j < Cells.Count; j++)
                {
                    var otherCell = Cells[j];
                    if (cell.Intersects(otherCell.Column, otherCell.Row, otherCell.ColumnSpan, otherCell.RowSpan))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void Cell_IsHighLightedChanged(StatsTableCellViewModel cellModel)
        {
            // Keeps HighlightedCells in step with each cell's flag, and the Contains check stops a
            // cell from being listed twice.
            if (cellModel.IsHighLighted)
            {
                if (!HighlightedCells.Contains(cellModel))
                {
                    HighlightedCells.Add(cellModel);
                }
            }
            else
            {
                HighlightedCells.RemoveIfExists(cellModel);
            }
        }

        public void UnhighlightAllCells()
        {
            // Works on a copy, because clearing the flag can lead Cell_IsHighLightedChanged to
            // remove the cell from HighlightedCells while it is being iterated.
            HighlightedCells.ToList().ForEach(cell => cell.IsHighLighted = false);
        }

        bool IKeyboardScope.OnKeyPressed(KeyEventArgs e)
        {
            // An arrow key is reported as handled only when a neighbour exists, so at a table edge
            // it passes on to other handlers. With no focused cell, an arrow key falls through to
            // the modifier checks below.
            if (e.Key.IsArrow() && FocusedCell != null)
            {
                StatsTableCellViewModel neighbour = null;
                if (e.Key == Key.Left)
                {
                    neighbour = GetLeftNeightbour(FocusedCell);
                }
                else if (e.Key == Key.Up)
                {
                    neighbour = GetUpperNeightbour(FocusedCell);
                }
                else if (e.Key == Key.Right)
                {
                    neighbour = GetRightNeightbour(FocusedCell);
                }
                else if (e.Key == Key.Down)
                {
                    neighbour = GetBottomNeightbour(FocusedCell);
                }
                if (neighbour == null)
                {
                    return false;
                }
                FocusCell(neighbour.Column, neighbour.Row);
                return true;
            }
            // Shift+X runs clone-and-replace on the focused cell but does not return true, so the
            // method still reports the key as unhandled.
            if ((Keyboard.Modifiers == ModifierKeys.Shift ) && e.Key == Key.X)
            {
                if (CloneAndReplaceCommand.CanExecute(FocusedCell))
                {
                    CloneAndReplaceCommand.Execute(FocusedCell);
                }
            }
            
            // The modifiers must be exactly Control. Ctrl+X, V or C is consumed only when its
            // command can execute.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.X && CutCommand.CanExecute(null))
                {
                    CutCommand.Execute(null);
                    return true;
                }
                if (e.Key == Key.V && PasteCommand.CanExecute(null))
                {
                    PasteCommand.Execute(null);
                    return true;
                }
                if (e.Key == Key.C && CopyCommand.CanExecute(null))
                {
                    CopyCommand.Execute(null);
                    return true;
                }
            }
            return false;
        }

        public StatsTableCellViewModel GetLeftNeightbour(StatsTableCellViewModel cell)
        {
            // Matches on the neighbour's origin, so a merged cell that starts in another row is
            // not found even if it covers this row.
            return Cells.FirstOrDefault(x => x.Row == cell.Row && x.Column == cell.Column - 1);
        }

        public StatsTableCellViewModel GetUpperNeightbour(StatsTableCellViewModel cell)
        {
            return Cells.FirstOrDefault(x => x.Column == cell.Column && x.Row == cell.Row - 1);
        }

        public StatsTableCellViewModel GetRightNeightbour(StatsTableCellViewModel cell)
        {
            // Looks just past the right edge of a spanning cell: a cell at column 2 with
            // ColumnSpan 3 finds the cell whose origin is column 5.
            return Cells.FirstOrDefault(x => x.Row == cell.Row && x.Column == cell.Column + cell.ColumnSpan);
        }

        public StatsTableCellViewModel GetBottomNeightbour(StatsTableCellViewModel cell)
        {
            // Like the right neighbour, this skips the rows the cell spans: row 1 with RowSpan 2
            // looks for row 3.
            return Cells.FirstOrDefault(x => x.Column == cell.Column && x.Row == cell.Row + cell.RowSpan);
        }

        private void cellModel_OnRemoveEvent(StatsTableCell cell)
        {
            // Wraps the given model cell in a new view model and adds it to the table, passing
            // false both times.
            AddCell(new StatsTableCellViewModel(this, cell, UndoRedoManager, false), false);
        }

        private bool canMergeCells()
        {
            // True when any selected cell's right edge lies exactly one past the parent's column
            // count. For example, ColumnsCount 4 with a cell at column 3 and span 2 gives 3 + 2 -
            // 4 = 1.
            return SelectedCells.Any(x => x.Column + x.ColumnSpan - x.ParentTable.ColumnsCount == 1);
        }

        private void AddColumnLeftExecute()
        {
            AddColumn(FocusedCell.Column);
        }

        private bool canAddColumnsToLeft()
        {
            return FocusedCell != null && !(FocusedCell.Column > FocusedCell.ParentTable.ColumnsCount);
        }

        private void AddColumnRightExecute()
        {
            // Column + 1 + ColumnSpan - 1 is the index just past the focused cell's right edge, so
            // column 1 with span 2 inserts at 3.
            AddColumn(FocusedCell.Column + 1 + FocusedCell.ColumnSpan - 1);
        }

        private bool canAddColumnsToRight()
        {
            // Allowed while that index is at most ColumnsCount, so adding a column at the very end
            // is permitted.
            return FocusedCell != null && !(FocusedCell.Column + 1 + FocusedCell.ColumnSpan - 1 >
                                            FocusedCell.ParentTable.ColumnsCount);
        }

        private bool canDeleteColumns()
        {
            // At least one column must remain after deletion.
            return FocusedCell != null && ColumnsCount > 1;
        }

        private void DeleteColumnsExecute()
        {
            // Only the origin column of each selected cell is collected, and Distinct removes
            // repeats among cells in the same column.
            DeleteColumns(SelectedCells.Select(x => x.Column).Distinct().ToList());
        }

        private bool canMergeHorizontally()
        {
            return SelectedCells != null && SelectedCells.Count > 1;
        }

        private void AddRowAboveExecute()
        {
            AddRow(FocusedCell.Row);
        }

        private bool canAddRowsAbove()
        {
            return FocusedCell != null && !(FocusedCell.Row > FocusedCell.ParentTable.RowsCount);
        }

        private void AddRowBelowExecute()
        {
            // Row form of the right-hand insertion: row 0 with RowSpan 3 inserts at row 3.
            AddRow(FocusedCell.Row + 1 + FocusedCell.RowSpan - 1);
        }

        private bool canAddRowsBelow()
        {
            return FocusedCell != null && !(FocusedCell.Row + 1 + FocusedCell.RowSpan - 1 >
                                            FocusedCell.ParentTable.RowsCount);
        }

        private bool canDeleteRows()
        {
            // At least one row must remain after deletion.
            return FocusedCell != null && RowsCount > 1;
        }

        private void DeleteRowsExecute()
        {
            DeleteRows(SelectedCells.Select(x => x.Row).Distinct().ToList());
        }

        private bool canMergeVertically()
        {
            return SelectedCells != null && SelectedCells.Count > 1;
        }

        private void MergeCellsExecute()
        {
            MergeCells(SelectedCells.ToList());
        }

        private bool canMergeRectangle()
        {
            // Unlike the plain horizontal and vertical checks, this also requires the selection to
            // form a rectangle.
            return SelectedCells != null && SelectedCells.Count > 1 && IsCellsMakeRectangle(SelectedCells);
        }

        private void UnmergeCellsExecute()
        {
            // A copy of the selection is passed, so the unmerge can change SelectedCells without
            // disturbing the list it works on.
            UnmergeCells(SelectedCells.ToList());
        }

        private bool canUnmergeCells()
        {
            // Needs a non-empty selection holding at least one merged cell.
            return !IsSelectionEmpty && SelectedCells.Any(x => x.IsMerged);
        }

        private void CopyExecute()
        {
            CopyCells(SelectedCells, false);
        }

        private bool canCopyCells()
        {
            return SelectedCells.Count > 0;
        }

        private void CutExecute()
        {
            // Cut goes through the same path as copy; the true flag is what makes it a cut.
            CopyCells(SelectedCells, true);
        }

        private bool canCutCells()
        {
            return SelectedCells.Count > 0;
        }

        private bool canPasteCells()
        {
            // Pasting needs copied cell data in Buffer and a focused cell to paste at.
            return Buffer.GetData<CopyStatsTableCellsData>() != null && FocusedCell != null;
        }

        private bool canPasteCellStyle()
        {
            // Checks only that the focused cell has a style and does not look at Buffer.
            return FocusedCell != null && FocusedCell.HasStyle();
        }

        private bool canPasteCellsStyle()
        {
            // Needs a selection and a CellStyle already in Buffer.
            return SelectedCells.Count > 0 && Buffer.HasData<CellStyle>();
        }

        private void ClearExecute()
        {
            ClearCells(SelectedCells);
        }

        private bool canClearCells()
        {
            return SelectedCells.Count > 0;
        }

        private bool canAddCellContent()
        {
            return FocusedCell != null;
        }

        private void onAddNicknameContent(StatsTableCellViewModel x)
        {
            // Each content handler replaces the cell's content with a view model over a newly
            // created model, bound to this table's UndoRedoManager and the target cell.
            x.Content = new NicknameCellContentViewModel(new NicknameCellContent(), UndoRedoManager, x, true);
        }

        private void onAddCashWinRateContent(StatsTableCellViewModel x)
        {
            x.Content = new CashWinRateContentViewModel(new CashWinRateCellContent(), UndoRedoManager, x, true);
        }

        private void onAddStacksizeContent(StatsTableCellViewModel x)
        {
            x.Content = new StacksizeCellContentViewModel(new StacksizeCellContent(), UndoRedoManager, x, true);
        }

        private void onAddEffStacksizeContent(StatsTableCellViewModel x)
        {
            x.Content = new EffStacksizeCellContentViewModel(new EffStacksizeCellContent(), UndoRedoManager, x, true);
        }

        private void AddEffStacksizeVsHeroExecute(StatsTableCellViewModel x)
        {
            x.Content = new EffStacksizeVsHeroCellContentViewModel(new EffStacksizeVsHeroCellContent(), UndoRedoManager, x, true);
        }

        private void onAddTextConten(StatsTableCellViewModel x)
        {
            // Text content is set through SetContent rather than by assigning Content directly.
            x.SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, x, true));
        }

        private void onDeleteCell(StatsTableCellViewModel x)
        {
            // Passes the last column and row the cell covers, so a cell at column 2 with
            // ColumnSpan 3 is removed up to column 4.
            RemoveCellConsiderSpan(x, x.Column + x.ColumnSpan - 1, x.Row + x.RowSpan - 1);
        }

        private bool canDeleteCell(StatsTableCellViewModel x)
        {
            // The cell's origin must lie inside the table's current bounds.
            return x.Column < ColumnsCount && x.Row < RowsCount;
        }

        private bool canCloneAndReplaceCell(StatsTableCellViewModel x)
        {
            return x.Column < ColumnsCount && x.Row < RowsCount;
        }

        private void onCellActualSizeChanged(StatsTableCellViewModel x)
        {
            // The table's size is the sum of its rows' and columns' sizes, worked out again on
            // each change.
            ActualHeight = GetRowsActualHeight(0, RowsCount);
            ActualWidth = GetColumnsActualWidth(0, ColumnsCount);
        }

        private void alignmentDialogChanged(AlignmentDialogViewModel dialogViewModel, AlignmentDialogChangedEventArgs e)
        {
            // isSettingAlignment blocks re-entry: while it is set, a nested call returns without doing anything,
            // so alignment changes made inside this handler never open a second undo transaction.
            if (!isSettingAlignment)
            {
                isSettingAlignment = true;

                // All selected cells change inside one transaction, so a single undo brings all of
                // their alignments back.
                using (new UndoTransaction(UndoRedoManager, "Set alignment"))
                {
                    SelectedCells.ForEach(x =>
                    {
                        // Any property other than Horizontal is treated as vertical, and in each
                        // case the max and min alignments are set to the same value.
                        if (e.PropertyName == AlignmentDialogChangedEventArgs.Align.Horizontal)
                        {
                            x.MaxContentHorizontalAlignment = e.Horizontal;
                            x.MinContentHorizontalAlignment = e.Horizontal;
                        }
                        else
                        {
                            x.MaxContentVerticalAlignment = e.Vertical;
                            x.MinContentVerticalAlignment = e.Vertical;
                        }
                    });
                }
                isSettingAlignment = false;
            }
        }
    }
}
