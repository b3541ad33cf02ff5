using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Describes a Grid; children are placed in it by their own column and row.
    /// </summary>
    public class GridLogical : FrameworkElementLogical
    {
        /// <summary>
        /// Widths of the grid's columns and heights of its rows, in order.
        /// </summary>
        public List<GridLength> Columns = new List<GridLength>();
        public List<GridLength> Rows = new List<GridLength>();

        public override FrameworkElement GetRootView()
        {
            return SetProperties(new Grid());
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((Grid)rootView).Children.Add(child);
        }

        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((Grid)rootView).Children.Remove(child);
        }

        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            return ((Grid)rootView).Children.Cast<FrameworkElement>();
        }
    }
}
