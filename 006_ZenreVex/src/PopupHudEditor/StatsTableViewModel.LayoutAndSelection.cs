/*
 * Keeps the selection state of a grid of stat cells, draws the outline around each selected
 * region, and measures rows, columns and cells in pixels from the cells' actual sizes. The
 * selection handlers keep SelectedCells in step with each cell's focus and selection, and the
 * collection-changed handler then updates IsSelectionEmpty and the display-options marker.
 * Rectangle hit-tests build on the row and column measurements. A dragged postflop diagram is
 * first previewed by highlighting cells, then dropped into the same rectangle inside one undo
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateDisplayOptionsMarkerOnSelection()
		{
			// An empty selection, or one of 100 cells or more, leaves every marker exactly as it
			// was.
			if (SelectedCells.Count < 1)
				return;

			if (SelectedCells.Count >= 100)
				return;
			
			HideDisplayOptionsMarkers(SelectedCells);
			
			var firstOptions = SelectedCells[0].DisplayOptions.GetModel();

			// The marker is shown only on the top-right selected cell, and only when the first
			// cell's options are not default and no selected cell's options compare unequal to the
			// first cell's.
			if (firstOptions.IsDefault() == false)
			{
				GetTopRightCell(SelectedCells).IsDisplayOptionsMarkerShown = SelectedCells.Any(c => c.DisplayOptions.GetModel() != firstOptions) == false;				
			}			
		}		

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateSelectionBorders()
		{
			// This is a [column][row] map of visible selected cells, keyed by each cell's start
			// position; every Column and Row must lie within ColumnsCount and RowsCount.
			var allFilledCells = new bool[ColumnsCount][];
			for (var i = 0; i < ColumnsCount; i++)
				allFilledCells[i] = new bool[RowsCount];
            
			foreach (var cell in SelectedCells.Where(c => c.Visibility == Visibility.Visible))
			{
				allFilledCells[cell.Column][cell.Row] = true;
			}


			foreach (var cell in SelectedCells.Where(c => c.Visibility == Visibility.Visible))
			{
				int row = cell.Row;
				int column = cell.Column;
				// A side gets a thickness of 1 when it lies on the grid edge or when the neighbour
				// there is not selected, so only the outer edge of a region is drawn. For example,
				// selecting (0,0) and (1,0) gives (1,1,0,1) and (0,1,1,1).
				var left = column == 0 || allFilledCells[column-1][row] == false ? 1 : 0;
				var top = row == 0 || allFilledCells[column][row - 1] == false ? 1 : 0;
				var right = column == ColumnsCount - 1 || allFilledCells[column + 1][row] == false ? 1 : 0;
				var bottom = row == RowsCount - 1 || allFilledCells[column][row + 1] == false ? 1 : 0;
				cell.SelectionBorderThickness = new Thickness(left, top, right, bottom);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetColumnActualWidth(int column)
		{
			int maxColumnSpan = int.MaxValue;
			double columnWidth = 0;
			foreach (var cell in Cells.Where(c => c.Column == column))
			{				
				// A cell that is exactly one column wide gives the width directly and ends the
				// search.
				if (cell.ColumnSpan == 1)
					return cell.ActualWidth;

				// Otherwise, only a cell with a smaller span than any seen so far replaces the
				// width; maxColumnSpan starts at int.MaxValue, so the first spanning cell always
				// counts. Returns 0 when no cell starts in the column.
				if (cell.ColumnSpan >= maxColumnSpan)
					continue;

				maxColumnSpan = cell.ColumnSpan;
				columnWidth = cell.ActualWidth;
			}
			return columnWidth;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetColumnsActualWidth(int startColumn, int columnSpan)
		{
			double columnWidth = 0;
			// This sums each column's own width; a span of 0 returns 0. For example, start 1 with
			// span 2 adds the widths of columns 1 and 2.
			for (int i = startColumn; i < startColumn + columnSpan; i++)
			{
				columnWidth += GetColumnActualWidth(i);
			}
			return columnWidth;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetRowActualHeight(int row)
		{
			int maxRowSpan = int.MaxValue;
			double rowHeight = 0;
			foreach (var cell in Cells.Where(c => c.Row == row))
			{
				// Same rule as the column width: a single-row cell gives the height at once,
				// otherwise the first spanning cell counts, replaced only by one with a smaller span.
				if (cell.RowSpan == 1)
					return cell.ActualHeight;

				if (cell.RowSpan >= maxRowSpan)
					continue;
				
				maxRowSpan = cell.RowSpan;
				rowHeight = cell.ActualHeight;
			}
			return rowHeight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetRowsActualHeight(int startRow, int rowSpan)
		{
			double rowHeight = 0;
			for (int i = startRow; i < startRow + rowSpan; i++)
			{
				rowHeight += GetRowActualHeight(i);
			}
			return rowHeight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rect GetCellBounds(StatsTableCellViewModel cell)
		{
			double xPos = 0;
			// The offset is the total width of all columns to the left. The size is the cell's own
			// actual size, so a spanning cell's bounds cover its whole span.
			for (var i = 0; i < cell.Column; ++i)
				xPos += GetColumnActualWidth(i);
			
			double yPos = 0;
			for (var i = 0; i < cell.Row; ++i)
				yPos += GetRowActualHeight(i);
			
			return new Rect(xPos, yPos, cell.ActualWidth, cell.ActualHeight);			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDefaultActualSize()
		{			
			// The table's own size is reset to 0, and each cell gets its default size.
			ActualHeight = 0;
			ActualWidth = 0;
			Cells.ForEach(c =>
			{
				Size sz = c.GetDefaultSize();
				c.ActualHeight = sz.Height;
				c.ActualWidth = sz.Width;
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rect GetColumnBounds(int column)
		{			
			double xPos = 0;
			for (var i = 0; i < column; ++i)
				xPos += GetColumnActualWidth(i);
			// A column's bounds always run the table's full ActualHeight, starting at y = 0.
			return new Rect(xPos, 0, GetColumnActualWidth(column), ActualHeight);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rect GetRowBounds(int row)
		{
			double yPos = 0;
			for (var i = 0; i < row; ++i)
				yPos += GetRowActualHeight(i);
			return new Rect(0, yPos, ActualWidth, GetRowActualHeight(row));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsColumnIntersectsWith(int col, Rect area)
		{
			return area.IntersectsWith(GetColumnBounds(col));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsRowIntersectsWith(int row, Rect area)
		{
			return area.IntersectsWith(GetRowBounds(row));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area)
		{
			// Cells are yielded lazily, one per intersecting (column, row) pair, so every
			// enumeration recomputes all the widths and heights.
			for (int column = 0; column < ColumnsCount; ++column)
			{
				if (IsColumnIntersectsWith(column, area) == false)
					continue;
				for (int row = 0; row < RowsCount; ++row)
				{
					if (IsRowIntersectsWith(row, area) == false)
						continue;
					yield return GetCell(column, row);
				}
			}
		}		

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBorderToSelectedCells(BorderOptions borderOptions, Template<BorderOptions> template)
		{
			// All border changes form one undo step. Each cell's thickness is worked out against
			// the whole selection, using the template's value when borderOptions is null.
			using (new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells"))
			{
				foreach (var cell in SelectedCells)
					cell.SetBorder(StatsTableBorderHelper.GetBorderThickness(cell, SelectedCells, borderOptions ?? template.Value), borderOptions, template);
			}
		}

		#region Implementation

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Cell_SelectedChanged(StatsTableCellViewModel cell)
		{
			// Adding only when the cell is absent keeps SelectedCells free of duplicates, and the
			// collection-changed handler then refreshes the derived state.
			if (cell.IsSelected)
				SelectedCells.AddIfNotContains(cell);
			else
				SelectedCells.RemoveIfExists(cell);

			// With no focused cell, a new alignment dialog replaces the current one, so that it
			// acts on the selection.
			if (FocusedCell == null)
			{
				CreateAlignmentDialog();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Cell_GotFocus(StatsTableCellViewModel cell)
		{
			// Only one cell stays focused: the previous one is unfocused before the new one takes
			// over.
			if (FocusedCell != null && FocusedCell.IsFocused)
				FocusedCell.IsFocused = false;			
			
			FocusedCell = cell;
			// Focusing a cell also selects it and switches the shown dialog to that cell's own
			// alignment dialog.
			SelectedCells.AddIfNotContains(cell);
			AlignmentDialog = cell.AlignmentDialog;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Cell_LostFocus(StatsTableCellViewModel cell)
		{
			// The focus is cleared only when the losing cell is the current one, so a lost-focus
			// event that arrives after another cell has gained focus changes nothing.
			if (FocusedCell == cell)
				FocusedCell = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSelectedCellsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			IsSelectionEmpty = SelectedCells.Count == 0;
			UpdateDisplayOptionsMarkerOnSelection();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideDisplayOptionsMarkers(IEnumerable<StatsTableCellViewModel> cells)
		{
			cells.ForEach(c => c.IsDisplayOptionsMarkerShown = false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells)
		{
			// An empty list or a single cell never counts as a rectangle.
			if (cells.Count <= 1)
				return false;

			// This finds the bounding box, spans included. For example, a cell at column 1 with
			// span 2 sets maxColumn to at least 2.
			int minColumn = int.MaxValue;
			int minRow = int.MaxValue;
			int maxColumn = 0;
			int maxRow = 0;
			foreach (var cell in cells)
			{
				if (cell.Column < minColumn)
					minColumn = cell.Column;
				if (cell.Row < minRow)
					minRow = cell.Row;
				if (cell.Column + cell.ColumnSpan - 1 > maxColumn)
					maxColumn = cell.Column + cell.ColumnSpan - 1;
				if (cell.Row + cell.RowSpan - 1 > maxRow)
					maxRow = cell.Row + cell.RowSpan - 1;
			}

			if (maxColumn - minColumn < 0 || maxRow - minRow < 0)
				return false;
			
			// Every grid position in the box must be covered by some cell's span; a single hole
			// means the result is false.
			for (int column = minColumn; column <= maxColumn; ++column)
			{
				for (int row = minRow; row <= maxRow; ++row)
				{
					if (cells.Any(c => (c.Column <= column && column <= c.Column + c.ColumnSpan - 1)
						             && (c.Row <= row && row <= c.Row + c.RowSpan - 1)) == false)
						return false;
				}
			}

			return cells.All(c => c.Column <= maxColumn
			                      && c.Column + c.ColumnSpan - 1 <= maxColumn
			                      && c.Row <= maxRow
			                      && c.Row + c.RowSpan - 1 <= maxRow);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateAlignmentDialog()
		{
			// A new dialog is built on each call, and its handler reads FocusedCell and
			// SelectedCells when the alignment changes, not when the handler is created.
			AlignmentDialog = new AlignmentDialogViewModel();
			// The handler applies the alignment to FocusedCell, or to the selected cells when no
			// cell is focused.
			AlignmentDialog.AlignmentChanged += (alignmentDialog, args) =>
			{
				using (new UndoTransaction(UndoRedoManager, "CreateAlignmentDialog"))
				{
					if (FocusedCell != null)
						FocusedCell.SetAlignment(args.HorizontalAlignment, args.VerticalAlignment);
					else
						foreach (var selectedCell in SelectedCells.ToList())
							selectedCell.SetAlignment(args.HorizontalAlignment, args.VerticalAlignment);
				}
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateLastKeyboardUsedCell(StatsTableCellViewModel cell)
		{
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OnDragOver(PostflopDiagramDragInfo dragInfo)
		{
			// This uses the same rectangle as Receive, so the preview matches the cells that a
			// drop would merge.
			var rect = GetCellsToInsertPostlopDiagram(dragInfo);
			
			var cellsToHighlight = GetCells(rect).ToList();
			
			cellsToHighlight.ForEach(c => c.IsHighLighted = true);
			
			// Previously highlighted cells that fall outside the new rectangle are cleared, and
			// the new list is remembered for the next drag-over and for the drop.
			dragOverHighlightedCells.Where(c => cellsToHighlight.Contains(c) == false)
			   .ForEach(c => c.IsHighLighted = false);
			
			dragOverHighlightedCells = cellsToHighlight;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Receive(PostflopDiagramDragInfo dragInfo)
		{
			using (new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram"))
			{
				var rect = GetCellsToInsertPostlopDiagram(dragInfo);
                
				// The grid grows one column or row at a time, each inserted at the current last
				// index, until the diagram's width and height fit.
				while (ColumnsCount < rect.Width)
				{
					AddColumn(ColumnsCount - 1);
				}
				while (RowsCount < rect.Height)
				{
					AddRow(RowsCount-1);
				}

				// The covered cells are merged into one cell, which holds the diagram, stretches
				// it, and has no padding.
				var cell = MergeCells(GetCells(rect).ToList());
				
				cell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, cell, UndoRedoManager, true));
				dragOverHighlightedCells.ForEach(c => c.IsHighLighted = false);
				cell.SetAlignment(System.Windows.HorizontalAlignment.Stretch, System.Windows.VerticalAlignment.Stretch);
				cell.SetPadding(new Thickness());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntRect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo)
		{
			// The drop position is shifted left or up by the overflow so the diagram ends at the
			// grid edge, but never below 0. For example, with 5 columns, DropColumn 4 and Columns
			// 3, left = 4 + (5 - 7) = 2; with Columns 7, left = max(0, -2) = 0, and Receive then
			// adds columns.
			var left = Math.Max(0, dragInfo.DropColumn + Math.Min(0, ColumnsCount - (dragInfo.DropColumn + dragInfo.Columns)));
			var top = Math.Max(0, dragInfo.DropRow + Math.Min(0, RowsCount - (dragInfo.DropRow + dragInfo.Rows)));
			return new IntRect(left, top, dragInfo.Columns, dragInfo.Rows);
		}
	}
}
