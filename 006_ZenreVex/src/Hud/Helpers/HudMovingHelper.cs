/*
 * Helpers for dragging HUD elements and for converting their pixel moves to and from fractions of
 * the table's client area, so a delta measured on one table can be replayed on a table of a
 * different size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;
using ZenreVex.Common;

namespace ZenreVex.Hud.Helpers
{
    public static class HudMovingHelper
    {
        public static void BindToMovingEvents(UIElement el, MovingHelper.MovedEventHandler handler)
        {
            MovingHelper.SetEnabled(el, true);
            MovingHelper.SetMoveByLeftMouse(el, true);
            MovingHelper.SetMoveByRightMouse(el, true);
            MovingHelper.SetContainerType(el, MovingHelper.ContainerTypes.None);
            // Dragging is allowed only while the general HUD config is not locked.
            MovingHelper.SetCondition(el, () => !ConfigHudGeneral.I.IsHudLocked);
            MovingHelper.SetPublishBoolEventContinuosly(el, true);
            MovingHelper.AddMovedHandler(el, handler);
        }

        public static Point GetDeltaRelativeSize(Rect tableArea, Point delta)
        {
            // A zero-width or zero-height area gives infinity or NaN, because double division does
            // not throw.
            return new Point(delta.X / tableArea.Width, delta.Y / tableArea.Height);
        }

        public static bool IsOutParentGrid(this FrameworkElement el)
        {
            Grid parent = el.FindParent<Grid>();
            if (parent == null)
                throw new InvalidOperationException("Parent grid can't be null");
            // The left and top margins serve as the element's position in the grid; the -1 lets an
            // element end exactly on the right or bottom edge without counting as outside.
            if (el.Margin.Left < 0 || el.Margin.Top < 0 ||
                el.Margin.Left + el.ActualWidth - 1 > parent.ActualWidth ||
                el.Margin.Top + el.ActualHeight - 1 > parent.ActualHeight)
                return true;
            return false;
        }

        /// <param name="el">
        /// This element must be in Grid element
        /// </param>
        /// <returns>
        /// Relative delta.
        /// </returns>
        public static Point ShiftToVisibleArea(this FrameworkElement el, Rect tableArea)
        {
            Grid parent = el.FindParent<Grid>();
            if (parent == null)
                throw new InvalidOperationException("Parent grid can't be null");
            var oldMargin = el.Margin;
            // Clamps the margin into the grid and leaves a 2-pixel gap at the right and bottom,
            // resetting the right and bottom margins to 0. For example, a 100-wide element at left
            // -10 in a 500-wide grid gets left 0, and the returned X is 10 divided by the table
            // width.
            el.Margin = new Thickness(
                Math.Min(parent.ActualWidth - el.ActualWidth - 2, Math.Max(0, el.Margin.Left)),
                Math.Min(parent.ActualHeight - el.ActualHeight - 2, Math.Max(0, el.Margin.Top)), 0, 0);
            return new Point((el.Margin.Left - oldMargin.Left) / tableArea.Width, (el.Margin.Top - oldMargin.Top) / tableArea.Height);
        }

        public static void ShiftByRelativeDelta(FrameworkElement el, Rect tableArea, Point delta)
        {
            if (el == null)
            {
                return;
            }
            // This reverses GetDeltaRelativeSize: (0.05, 0.05) on an 800 by 400 area shifts the
            // margin by 40 and 20 pixels.
            el.ShiftMargin(tableArea.Width * delta.X, tableArea.Height*delta.Y);
        }
    }
}
