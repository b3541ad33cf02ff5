using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A popup window around one popup; PinOnMoved pins the window once the user moves it.
    /// </summary>
    public class PopupWindowLogical : FrameworkElementLogical
    {
        public bool PinOnMoved = true;

        public PopupWindowLogical(FrameworkElementLogical popupLogical)
        {
            AddLogicalChild(popupLogical);
        }

        public override FrameworkElement GetRootView()
        {
            return new PopupWindow(0, 0).ToMoveWindowByLeftMouse(true).ToPinOnMoved(PinOnMoved);
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((Window)rootView).Content = child;
        }
    }
}
