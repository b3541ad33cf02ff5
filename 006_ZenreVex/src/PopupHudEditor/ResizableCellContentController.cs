/*
 * Drives the resizing of a cell's content inside the stats table and turns the final size into
 * cell merges. OnDragStarted must run first: it records the parent cell's bounds in table
 * coordinates, and the later calls use them to shift the content's local resize rectangle into
 * table space. During the drag, OnDragDelta highlights the cells whose centers fall inside that
 * rectangle. On completion, unless the size barely changed, OnDragCompleted undoes the old merge,
 * moves the content to the top-left covered cell and merges all covered cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class ResizableCellContentController : IDragObserver
	{
		private IResizableCellContent mCellContent;

		private Rect cellBoundsWhenDragStarted;
		private List<StatsTableCellViewModel> previousCellsToHightlight;

		public IResizableCellContent CellContent
		{
			get { return mCellContent; }
			set { mCellContent = value; }
		}

		private StatsTableViewModel ParentTable => CellContent.ParentCell.ParentTable;

		private StatsTableCellViewModel CellContentParent => CellContent.ParentCell;

		#region IDragObserver implementation

		public void OnDragCompleted()
		{
			// Clears the highlights left by the last drag delta, including when the size check
			// below returns early.
			previousCellsToHightlight.ForEach(x => x.IsHighLighted = false);

			// A change under 12.5 in width and under 9.5 in height counts as no resize; for
			// example, a 100-wide cell dragged to 110 with its height unchanged returns here.
			if (Math.Abs(CellContent.ResizingContainerBounds.Width - CellContentParent.ActualWidth) < 12.5 && 
				Math.Abs(CellContent.ResizingContainerBounds.Height - CellContentParent.ActualHeight) < 9.5)
			{
				//nothing changed
				return;
			}

			//update actual width height of other cells
			double width = ParentTable.GetColumnActualWidth(CellContentParent.Column);
			double height = ParentTable.GetRowActualHeight(CellContentParent.Row);

			// The parent shrinks back to its own single column and row before unmerging, and each
			// cell freed by UnmergeCells gets its own column width and row height the same way.
			CellContentParent.ActualWidth = width;
			CellContentParent.ActualHeight = height;

			foreach (StatsTableCellViewModel cell in ParentTable.UnmergeCells(CellContentParent))
			{
				cell.ActualWidth = ParentTable.GetColumnActualWidth(cell.Column);
				cell.ActualHeight = ParentTable.GetRowActualHeight(cell.Row);
			}

			// The parent cell is counted here, so content that still covers its original cell can
			// stay there.
			List<StatsTableCellViewModel> cellsAffected = GetIntersectingCells(true);

			if (cellsAffected.Count > 0)
			{
				// The cell with the smallest Column + Row becomes the owner; of (2,3), (3,3) and
				// (2,4) that is (2,3), the top-left of the block.
				StatsTableCellViewModel cell = cellsAffected.WithMinValue(x => x.Column + x.Row);

				if (CellContent.ParentCell != cell)
				{
					// The old owner gets an empty text content before the diagram is moved to the
					// new cell.
					CellContent.ParentCell.SetContent(new TextCellContentViewModel(new TextCellContent(), CellContent.ParentCell.UndoRedoManager, CellContent.ParentCell, true));
					cell.SetContent(CellContent as ViewModelBase);
				}

				ParentTable.MergeCells(cellsAffected);

				CellContent.SetParentCell(cell);

				// After merging, the new owner gets a one-pixel padding and the diagram's
				// container margin is cleared.
				cell.SetPadding(new Thickness(1));
				CellContent.Cast<PostflopDiagramCellContentViewModel>().ContainerMargin = new Thickness(0, 0, 0, 0);
			}
		}

		public void OnDragStarted()
		{
			// The snapshot is taken once per drag and serves as the origin for every later shift
			// of the resize rectangle.
			cellBoundsWhenDragStarted = ParentTable.GetCellBounds(CellContentParent);
		}

		public void OnDragDelta()
		{
			List<StatsTableCellViewModel> cellsToHightlight = GetIntersectingCells(false);

			Rect controlRect = CellContent.ResizingContainerBounds.GetModel().Shift(cellBoundsWhenDragStarted.X, cellBoundsWhenDragStarted.Y);
			// The highlight rectangle follows the resize only while it stays inside the original
			// cell; once it grows past that, the last highlight is kept.
			if (controlRect.IsCoveredBy(cellBoundsWhenDragStarted))
			{
				CellContent.HighlightingRectBounds = new RectViewModel(controlRect.Shift(-cellBoundsWhenDragStarted.X, -cellBoundsWhenDragStarted.Y));
			}

			// Only cells that are no longer covered are unhighlighted, so cells that stay covered
			// do not toggle between deltas.
			previousCellsToHightlight?.Where(x => !cellsToHightlight.Contains(x)).ForEach(x => x.IsHighLighted = false);
			cellsToHightlight.ForEach(x => x.IsHighLighted = true);

			previousCellsToHightlight = cellsToHightlight;
		}

		/// <summary>
		/// A cell counts only when its center lies inside the rectangle, so a rectangle reaching
		/// 40% into a neighbour leaves that neighbour out; checkItself decides whether the parent
		/// cell may be counted.
		/// </summary>
		private List<StatsTableCellViewModel> GetIntersectingCells(bool checkItself)
		{
			var cells = new List<StatsTableCellViewModel>();

			Rect controlRect = CellContent.ResizingContainerBounds.GetModel().Shift(cellBoundsWhenDragStarted.X, cellBoundsWhenDragStarted.Y);
			List<StatsTableCellViewModel> allIntersectingCells = ParentTable.GetCellsIntersectingWith(controlRect).ToList();

			foreach (StatsTableCellViewModel statsTableCellViewModel in allIntersectingCells)
			{
				if (statsTableCellViewModel == CellContentParent && !checkItself)
					continue;
				Rect cellBounds = ParentTable.GetCellBounds(statsTableCellViewModel);

				if (controlRect.Contains(cellBounds.Center()))
					cells.Add(statsTableCellViewModel);
			}

			return cells;
		}

		#endregion
	}
}
