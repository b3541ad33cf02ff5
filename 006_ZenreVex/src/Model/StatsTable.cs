/*
 * Holds a grid of stats cells as a flat, protobuf-serialized list addressed by column and row. It
 * builds empty text-cell grids, looks up cells and ranges, and replaces cells, dropping neighbours
 * that a spanning cell overlaps. Header lookups derive a cell's column and row names from textual
 * cells in the first row and column. It also gathers filter and required-stat ids from every cell
 * for import and display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
	/// <summary>
	/// The ProtoMember tags identify fields in stored data, so renumbering or reusing them breaks
	/// reading tables saved earlier.
	/// </summary>
	[ProtoContract]
	public class StatsTable : ProtoObject, IHasFiltersToImport, IHasDisplayFilters, IHasRequiredStatsToImport
	{
		[ProtoMember(1)]
		public int RowCount;
		
		[ProtoMember(2)]
		public int ColumnCount;
		
		[ProtoMember(3)]
		public List<StatsTableCell> Cells;
		
		[ProtoMember(4)]
		public bool DisplayAsTableInHud;
		
		[ProtoMember(5)]
		public bool ShowOnHero;

		public StatsTable()
		{
			Cells = new List<StatsTableCell>();
		}

		/// <summary>
		/// A table of the given size filled with empty text cells.
		/// </summary>
		public StatsTable(int columnCount, int rowCount) : this()
		{
			ColumnCount = columnCount;
			// ColumnCount must be set first, because AddRows creates one cell per column for each
			// new row.
			AddRows(rowCount);
		}

		public StatsTable(int columnCount, int rowCount, IEnumerable<StatsTableCell> cells)
		{
			ColumnCount = columnCount;
			RowCount = rowCount;
			// This constructor creates no empty cells, and RowCount is taken as given rather than
			// derived from the cells.
			Cells = cells.ToList();
		}

		public bool HasCellToShowIfStatisticsProhibited
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get { return Cells.Any(x => x.ShouldBeShownIfStatisticsProhibited); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddRows(int count)
		{
			// Example: with 3 columns, RowCount 2 and count 2, each column gets rows 2 and 3, so 6
			// cells are added and RowCount becomes 4.
			for (int column = 0; column < ColumnCount; column++)
			{
				int oldRowCount = RowCount;
				for (int row = oldRowCount; row < count + RowCount; row++)
				{
					Cells.Add(new StatsTableCell {Column = column, Row = row, Content = new TextCellContent()});
				}
			}

			// RowCount grows only after the loop, so every column starts from the same old count.
			// With ColumnCount 0, no cells are added but RowCount still grows.
			RowCount += count;
		}
		

		public IEnumerable<StatsTableCell> TextCells {
			// Deferred query, so it reflects Cells at the time of enumeration.
			[MethodImpl(MethodImplOptions.NoInlining)]get { return Cells.Where(x => x.TextContent != null && !string.IsNullOrEmpty(x.TextContent.Text)); }
		}

		public IEnumerable<StatsTableCell> TextCellsSorted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get { return TextCells.OrderBy(x => x, new StatsTableCellComparer()); }
		}
		
		public IEnumerable<StatsTableCell> CellsSorted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get { return Cells.OrderBy(x => x, new StatsTableCellComparer()); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCell GetCell(int column, int row)
		{
			// Matches only a cell's own position, so a position covered by another cell's span
			// returns null.
			return Cells.FirstOrDefault(x => x.Column == column && x.Row == row);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<StatsTableCell> GetCellsRange(int x, int y, int dx, int dy)
		{
			// Bounds are inclusive: x=1, dx=2 covers columns 1, 2 and 3, and dx=0 covers a single
			// column.
			return Cells.Where(cell => cell.Column >= x && cell.Column <= x + dx
			                                            && cell.Row >= y && cell.Row <= y + dy).OrderBy(cell => cell, new StatsTableCellComparer());
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReplaceCell(StatsTableCell cell)
		{
			// If no cell starts at the new cell's position, nothing is replaced or removed.
			int index = Cells.FindIndex(x => x.Column == cell.Column && x.Row == cell.Row);
			if (index >= 0)
			{
				Cells[index] = cell;

				// A spanning cell removes every other cell for which Intersects is true, so those
				// positions no longer have entries of their own.
				if (cell.ColumnSpan > 1 || cell.RowSpan > 1)
					Cells.RemoveAll(x => x != cell && x.Intersects(cell));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
		{
			// Distinct drops ids that several cells report.
			return Cells.SelectMany(x => x.GetFiltersToImport(importedItemdsIds)).Distinct();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return "StatsTable {" + ColumnCount +"," + RowCount +"}";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetColumnName(StatsTableCell cell)
		{
			if (cell == null || !cell.IsTextual) return null;

			TextCellContent content = cell.TextContent;
			if (content == null) return null;

			// Looks in the cell's own column from row 0 and takes the first textual cell in
			// comparer order as the header. Any missing step returns null.
			var columnCell = GetCellsRange(cell.Column, 0, 0, cell.Column).OrderBy(x => x, new StatsTableCellComparer()).FirstOrDefault(x => x.IsTextual);
			if (columnCell == null) return null;

			content = columnCell.TextContent;
			if (content == null) return null;
			
			string text = content.Text;
			if (text == null) return null;

			// Multi-line header text becomes a single-line name.
			return text.Replace("\n", " ");
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetRowName(StatsTableCell cell)
		{
			if (cell == null || !cell.IsTextual) return null;

			TextCellContent content = cell.TextContent;
			if (content == null) return null;

			// Looks along the cell's row from column 0 and takes the first textual cell as the row
			// header.
			var rowCell = GetCellsRange(0, cell.Row, cell.Column, 0).OrderBy(x => x, new StatsTableCellComparer()).FirstOrDefault(x => x.IsTextual);
			if (rowCell == null) return null;

			content = rowCell.TextContent;
			if (content == null) return null;
			
			string text = content.Text;
			if (text == null) return null;

			return text.Replace("\n", " ");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<int> GetDisplayFiltersIds()
		{
			// Unlike GetFiltersToImport, these ids are not de-duplicated.
			return Cells.SelectMany(x => x.GetDisplayFiltersIds());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<RequiredStats> GetRequiredStatsToImport()
		{
			return Cells.SelectMany(x => x.GetRequiredStatsToImport());
		}
	}
}
