/*
 * Builds a new Window as its root view and keeps position and transparency values in public
 * fields.
 */
using System.Windows;

namespace ZenreVex.DataView
{
    public class WindowLogical : FrameworkElementLogical
    {
        public double Left;
        public double Right;
        public bool IsTranparent;

        public override FrameworkElement GetRootView()
        {
            return new Window();
        }
    }
}
