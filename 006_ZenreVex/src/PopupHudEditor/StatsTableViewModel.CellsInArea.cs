/*
 * Lists the cells of a stats table that fall in the columns and rows crossing a rectangle, and
 * declares two property views that only load their markup. The iterator finds the lowest and
 * highest crossing column, then the lowest and highest crossing row, and hands that block of
 * indices to GetCells. Nothing runs until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using Common;

using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
      public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver,
            IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
      {
            /// <summary>
            /// Cells lying within the columns and rows which intersect the given area.
            /// </summary>
            private IEnumerable<StatsTableCellViewModel> GetEnumerator(Rect area)
            {
                  var table = this;
                  // Min starts at int.MaxValue and max at int.MinValue, so the first crossing
                  // column sets both.
                  int minColumn = int.MaxValue, maxColumn = int.MinValue;
                  bool isWidthSatisfied = false;
                  for (int x = 0; x < table.ColumnsCount; x++)
                  {
                        // Only the first and last crossing columns matter. If columns 1 and 3
                        // cross but 2 does not, the range is still 1 to 3.
                        if (!table.IsColumnIntersectsWith(x, area)) continue;
                        minColumn = Math.Min(minColumn, x);
                        maxColumn = Math.Max(maxColumn, x);
                        isWidthSatisfied = true;
                  }

                  // If no column crosses, nothing is yielded and the row scan is skipped.
                  if (!isWidthSatisfied) yield break;

                  int minRow = int.MaxValue, maxRow = int.MinValue;

                  bool isHeightSatisfied = false;
                  for (int y = 0; y < table.RowsCount; y++)
                  {
                        if (!table.IsRowIntersectsWith(y, area)) continue;
                        minRow = Math.Min(minRow, y);
                        maxRow = Math.Max(maxRow, y);
                        isHeightSatisfied = true;
                  }
                  // With no crossing row, the sequence ends empty.
                  if (isHeightSatisfied)
                        using (var enumerator = table.GetCells(minColumn, minRow, maxColumn, maxRow).GetEnumerator())
                        {
                              // The using block disposes the inner enumerator even when the caller
                              // stops early.
                              while (enumerator.MoveNext())
                              {
                                    var cell = enumerator.Current;
                                    yield return cell;
                              }
                        }
            }
      }

      public partial class FilterCellPropertiesView : UserControl
      {
            public FilterCellPropertiesView()
            {
                  // Loads the XAML-defined content of the control.
                  this.InitializeComponent();
            }
      }

      public partial class PostflopDiagramPropertiesView : UserControl
      {
            public PostflopDiagramPropertiesView()
            {
                  this.InitializeComponent();
            }
      }
}
