/*
 * Bundles a position and a column-by-row table size, built from four raw values, into one command
 * parameter.
 */
using ZenreVex.Common;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
  public class CreateTableCommandParameter
  {
    public Point Point;

    public TableSize TableSize;

    public CreateTableCommandParameter(double x, double y, int columns, int rows)
    {
      Point = new Point(x, y);
      TableSize = new TableSize { Columns = columns, Rows = rows };
    }
  }
}
