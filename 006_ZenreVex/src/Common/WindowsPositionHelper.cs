/*
 * Places a window on the monitor under the mouse so that it opens near the pointer and fits inside
 * that monitor's area. Positioning runs in a Loaded handler because ActualWidth and ActualHeight
 * are known only after layout. The extension methods return the same window, so calls can be
 * chained.
 */
using Common;
using System;
using System.Windows;

namespace ZenreVex.Common
{
    public static class WindowsPositionHelper
    {
        /// <summary>
        /// Returns the rect of allowed top-left corners. A 1920x1080 area at 0,0 with a 400x300
        /// window gives 0,0,1520x780. A window larger than the area gets a width or height of 1
        /// instead of a negative size, which Rect rejects.
        /// </summary>
        public static Rect GetStartingPointBounds(double wndWidth, double wndHeight, Rect workingArea)
        {
            return new Rect(workingArea.X, workingArea.Y, Math.Max(1, workingArea.Width - wndWidth), Math.Max(1, workingArea.Height - wndHeight));
        }

        public static Point GetStartPointToFitScreen(double wndWidth, double wndHeight)
        {
            Rect monitorArea = WorkingAreaProvider.GetMonitorAreaUnderMouse();
            Point mousePosition = MousePositionProvider.GetMousePositionOnScreen();
            // The corner is taken from the allowed-corner rect relative to the mouse position, so
            // the window's own size has already been subtracted from the monitor area.
            return RectExtensions.GetNearestPointTo(WindowsPositionHelper.GetStartingPointBounds(wndWidth, wndHeight, monitorArea), mousePosition);
        }

        public static Window SetOpenToFitWorkingArea(this Window wnd)
        {
            wnd.Loaded += (s, e) =>
            {
                Point startPoint = GetStartPointToFitScreen(wnd.ActualWidth, wnd.ActualHeight);
                wnd.Left = startPoint.X;
                wnd.Top = startPoint.Y;
            };
            return wnd;
        }

        /// <summary>
        /// Works like the overload above, except that the mouse position is first offset by dx and
        /// dy through Shift.
        /// </summary>
        public static Window SetOpenToFitWorkingArea(this Window wnd, double dx, double dy)
        {
            wnd.Loaded += (s, e) =>
            {
                Rect monitorArea = WorkingAreaProvider.GetMonitorAreaUnderMouse();
                Point mousePosition = MousePositionProvider.GetMousePositionOnScreen();
                Point startPoint = RectExtensions
                    .GetNearestPointTo(WindowsPositionHelper
                        .GetStartingPointBounds(wnd.ActualWidth, wnd.ActualHeight, monitorArea), mousePosition
                            .Shift(dx, dy));
                wnd.Left = startPoint.X;
                wnd.Top = startPoint.Y;
            };
            return wnd;
        }

        public static bool CanBeMoved(this Window wnd)
        {
            return false;
        }

        public static Window ReduceHeightToFitWorkingArea(this Window wnd)
        {
            // Reads the monitor height when this method is called, not on Loaded, and caps
            // MaxHeight through PopupHeightHelper.
            wnd.MaxHeight = PopupHeightHelper.GetPopupMaxHeight(WorkingAreaProvider.GetMonitorAreaUnderMouse().Height);
            return wnd;
        }
    }
}
