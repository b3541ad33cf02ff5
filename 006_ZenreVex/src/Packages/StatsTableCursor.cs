using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Packages {
    /// <summary>
    /// A movable position over a StatsTable. Every move either lands on an existing cell or throws,
    /// and each move returns this so that calls can be chained.
    /// </summary>
    public class StatsTableCursor {
        /// <summary>
        /// Must be assigned before any move or lookup, because every positioning method reads cells
        /// through it.
        /// </summary>
        public StatsTable Table;
        /// <summary>
        /// The current position. While it is null, X and Y both read as 0.
        /// </summary>
        public StatsTableCell Cell;

        public int X {
            get { return Cell?.Column ?? 0;}
            // Looks up the cell in the new column on the current row. If no cell exists there, it
            // throws instead of moving.
            set {
                Cell = Table.GetCell(value, Y);
                if (Cell == null) {
                    throw new InvalidOperationException($"Can't set cursor to an empty cell {value}; {Y}");
                }
            }
        }

        public int Y {
            get { return Cell?.Row ?? 0;}
            // Looks up the cell in the new row on the current column, so Down, Up and ToRow-style
            // moves all route through this check.
            set {
                Cell = Table.GetCell(X, value);
                if (Cell == null) {
                    throw new InvalidOperationException($"Can't set cursor to a non existing cell {X}; {value}");
                }
            }
        }

        public StatsTableCursor To(StatsTableCell cell) {
            if (cell == null) {
                throw new ArgumentNullException(nameof(cell));
            }
            Cell = cell;
            return this;
        }

        public StatsTableCursor To(int x, int y) {
            Cell = Table.GetCell(x, y);
            if (Cell == null) {
                throw new InvalidOperationException($"Can't set cursor to a non existing cell {x}; {y}");
            }
            return this;
        }

        /// <summary>
        /// Takes the first cell in TextCellsSorted whose text matches after newline and whitespace
        /// normalisation. Duplicate texts therefore resolve to whichever comes first in that
        /// sequence.
        /// </summary>
        public StatsTableCursor To(string cellText, bool ignoreCase = true) {
            Cell = Table.TextCellsSorted.FirstOrDefault(x => CompareCellText(cellText, x.TextContent.Text, ignoreCase));
            
            if (Cell == null) {
                throw new InvalidOperationException($"Can't set cursor to a non existing cell. cellText={cellText}");
            }
            return this;
        }
        
        /// <summary>
        /// Two nulls are equal, and null never equals a non-null string. With ignoreCase,
        /// "Total\nCount " matches "total count", because the newline becomes a space and the
        /// trailing space is trimmed.
        /// </summary>
        public static bool CompareCellText(string text1, string text2, bool ignoreCase = true) {
            if (text1 == null) {
                return text2 == null;
            }

            if (text2 == null) {
                return text1 == null;
            }

            if (ignoreCase) {
                return text1.Replace("\n", " ").Trim().ToLower() == text2.Replace("\n", " ").Trim().ToLower();
            }

            return text1.Replace("\n", " ").Trim() == text2.Replace("\n", " ").Trim();
        }

        public StatsTableCursor Down(int dy = 1) {
            // Goes through the Y setter, so moving onto a missing cell throws. For example, Y 2
            // with dy 3 asks for row 5 in the current column.
            Y += dy;
            return this;
        }

        public StatsTableCursor Up(int dy = 1) {
            Y -= dy;
            return this;
        }
        
        public StatsTableCursor Right(int dx = 1) {
            X += dx;
            return this;
        }

        public StatsTableCursor Left(int dx = 1) {
            X -= dx;
            return this;
        }
        
        /// <summary>
        /// Find rightword cell with 99 value till the end of the row
        /// </summary>
        public StatsTableCursor RightTo99() {
            // Searches the current row starting one column past the cursor, with a width argument
            // of ColumnCount - X - 2. For ColumnCount 10 and X 3, the search starts at column 4
            // with width 5. The target is a textual cell whose trimmed text is exactly "99".
            StatsTableCell cell = Table.GetCellsRange(X + 1, Y, Table.ColumnCount - X - 2, 0).FirstOrDefault(x => x.IsTextual && x.TextContent.Text?.Trim() == "99");

            if (cell == null) {
                throw new InvalidOperationException($"99 cell not found to the right from {X}, {Y} ({Cell})");
            }
            
            To(cell);
            
            return this;
        }

        public StatsTableCursor DownTo99() {
            // Mirrors RightTo99 vertically. The search starts one row below the cursor with a
            // height argument of RowCount - Y - 2.
            StatsTableCell cell = Table.GetCellsRange(X, Y + 1, 0, Table.RowCount - Y - 2).FirstOrDefault(x => x.IsTextual && x.TextContent.Text?.Trim() == "99");
            if (cell == null) {
                throw new InvalidOperationException($"99 cell not found to the down to {X}, {Y} ({Cell})");
            }
            
            To(cell);
            
            return this;
        }
        
        /// <summary>
        /// The offsets are extents measured from the cursor's own cell, not a target position.
        /// Results are ordered by StatsTableCellComparer.
        /// </summary>
        public IEnumerable<StatsTableCell> GetCellsRange(int dx, int dy) {
            return Table.GetCellsRange(X, Y, dx, dy).OrderBy(x => x, new StatsTableCellComparer());
        }
        
        public IEnumerable<StatsTableCell> GetLeftCells() {
            // Covers the current row from column 0 with width X. Ordering by descending column
            // puts the cells nearest the cursor first.
            return Table.GetCellsRange(0, Y, X, 0).OrderByDescending(x => x.Column);
        }

        public StatsTableCell GetCell(int dx, int dy) {
            return Table.GetCell(X + dx, Y + dy);
        }

        public StatsTableCursor ToColumnStart() {
            // Throws if the current column has no cell in row 0.
            To(X, 0);
            return this;
        }
        
        public StatsTableCursor ToRowStart() {
            To(0, Y);
            return this;
        }

        /// <summary>
        /// Move cursor up until it finds a text cell in the same column
        /// </summary>
        public StatsTableCursor ToLocalColumnStart() {
            // Walks up from the row above the cursor and stops at the first textual cell. If there
            // is none, cell ends holding the row-0 lookup. When Y is 0 the loop never runs, so the
            // fallback reads (X, 0) directly. A null fallback makes To throw
            // ArgumentNullException.
            StatsTableCell cell = null;
            for (var y = Y - 1; y >= 0; y--) {
                cell = Table.GetCell(X, y);
                if (cell != null && cell.IsTextual) {
                    To(cell);
                    return this;
                }
            }

            To(cell ?? Table.GetCell(X, 0));

            return this;
        }

        public StatsTableCursor ToRowUp(string rowName) {
            // Rows with no cell in the cursor's column are skipped. A row counts as a match when
            // any cell from column 0 with width X holds rowName, compared case-insensitively. The
            // cursor then lands on that row in its own column.
            for (int y = Y - 1; y >= 0; y--) {
                StatsTableCell cell = Table.GetCell(X, y);
                
                if (cell == null) {
                    continue;
                }

                if (Table.GetCellsRange(0, y, X, 0).Any(x => StatsTableCursor.CompareCellText(rowName, x.TextContent?.Text))) {
                    To(cell);

                    return this;
                }
            }

            throw new InvalidOperationException($"Can't find row with title {rowName} upper then {Y}");
        }

        public StatsTableCursor ToRowDown(string rowName) {
            for (int y = Y + 1; y < Table.RowCount; y++) {
                StatsTableCell cell = Table.GetCell(X, y);
                
                if (cell == null) {
                    continue;
                }
                // Ordering does not change the result of Any, so the first matching row below the
                // cursor wins.
                IOrderedEnumerable<StatsTableCell> cells = Table.GetCellsRange(0, y, X, 0).OrderBy(x => x, new StatsTableCellComparer());
                if (cells.Any(x => StatsTableCursor.CompareCellText(rowName, x.TextContent?.Text))) {
                    To(cell);

                    return this;
                }

            }

            throw new InvalidOperationException($"Can't find row with title {rowName} down to {Y}");
        }

        /// <summary>
        /// Move cursor to the right until it found a cell with columnName near the Y coordinate
        /// </summary>
        public StatsTableCursor ToColumnRight(string columnName) {
            // For each column to the right that has a cell on the current row, checks that column
            // from row 0 with height Y for a header matching columnName. The first such column
            // wins.
            for (int x = X + 1; x < Table.ColumnCount; x++) {
                StatsTableCell cell = Table.GetCell(x, Y);
                if (cell != null) {
                        if (Table.GetCellsRange(x, 0, 0, Y).OrderBy(b => b, new StatsTableCellComparer()).Any(b => CompareCellText(b.TextContent?.Text, columnName))) {
                            To(cell);
                            return this;
                        }
                }
            }

            throw new InvalidOperationException($"Can't find row with title {columnName} righter then {Cell}");
        }

        public Filter RetrieveStatOrThrow() {
            int? filterId;
            StatsTableCell cell = Cell;

            // A cell without a filter id throws. The message carries the column and row names to
            // help locate the cell.
            if (cell == null || !cell.ContentFilterId.HasValue) {
                throw new InvalidOperationException($"No filter in cell ({Cell}) [{Table.GetColumnName(Cell)}] [{Table.GetRowName(Cell)}]");
            }

            filterId = Cell.ContentFilterId;

            // Resolves the id through the GetFilter extension on int.
            return filterId.Value.GetFilter();
        }
        
        public ExpressionStat RetrieveExpressionStatOrThrow() {
            int? exhStatId;
            StatsTableCell cell = Cell;

            if (cell == null || !cell.ContentExpressionStatId.HasValue) {
                throw new InvalidOperationException($"No expression stat in cell ({Cell}) [{Table.GetColumnName(Cell)}] [{Table.GetRowName(Cell)}]");
            }

            exhStatId = Cell.ContentExpressionStatId;

            // Resolves the stored id to an ExpressionStat entity, and GetEntityOrThrow is expected
            // to throw when none exists.
            return exhStatId.Value.GetEntityOrThrow<ExpressionStat>();
        }
    }
}
