/*
 * Builds a DockPanel as the root view and puts each child in its Children; AddChild expects a root
 * view that is a DockPanel.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class DockPanelLogical : FrameworkElementLogical
    {  
        public override FrameworkElement GetRootView()
        {
            return new DockPanel();
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as DockPanel).Children.Add(child);
        }
    }
}
