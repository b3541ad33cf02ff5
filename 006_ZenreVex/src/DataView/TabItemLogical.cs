/*
 * Builds a TabItem with the stored Header as its root view; AddChild sets its Content, so a later
 * child replaces an earlier one.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class TabItemLogical : FrameworkElementLogical
    {
        public string Header;

        public override FrameworkElement GetRootView()
        {
            return new TabItem {Header = Header};
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((TabItem) rootView).Content = child;
        }
    }
}
