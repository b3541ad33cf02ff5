/*
 * Publishes the center of a ScrollViewer's visible region, in content coordinates, as the attached
 * CenterPoint property. Turning on IsTrackingEnabled for a ScrollViewer subscribes to
 * ScrollChanged. Each ScrollChanged event then recomputes the point from the scroll offsets plus
 * half the viewport size.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class VisibleArea
    {
        public static readonly DependencyProperty IsTrackingEnabledProperty =
            DependencyProperty.RegisterAttached("IsTrackingEnabled", typeof(bool), typeof(VisibleArea), new PropertyMetadata(false, OnIsTrackingEnabledChanged));

        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.RegisterAttached("CenterPoint", typeof(Point), typeof(VisibleArea), new PropertyMetadata(new Point()));

        public static bool GetIsTrackingEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTrackingEnabledProperty);
        }

        public static void SetIsTrackingEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTrackingEnabledProperty, value);
        }

        public static Point GetCenterPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(CenterPointProperty);
        }

        public static void SetCenterPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(CenterPointProperty, value);
        }

        private static void OnIsTrackingEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DependencyObject sender = d;

            // Only turning tracking on for a ScrollViewer subscribes. Other elements, or a false
            // value, do nothing, and CenterPoint keeps its default of (0,0) until the first
            // ScrollChanged.
            if ((bool)e.NewValue && sender is ScrollViewer)
            {
                ScrollViewer sw = sender as ScrollViewer;

                sw.ScrollChanged += (s, e1) =>
                {
                    // Example: HorizontalOffset 100, ViewportWidth 400, VerticalOffset 50 and
                    // ViewportHeight 200 give a center of (300, 150).
                    VisibleArea.SetCenterPoint(sender, new Point((sw.HorizontalOffset + (sw.ViewportWidth / 2)),
                                                                 (sw.VerticalOffset + (sw.ViewportHeight / 2))));
                };
            }
        }
    }
}
