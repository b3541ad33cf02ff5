using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Tells whether the mouse was ever dragged (moved with the left button down) over an element
    /// since monitoring was turned on, so a plain click can be told from the end of a drag.
    /// </summary>
    public static class MouseMoveMonitor
    {
        public static readonly DependencyProperty MouseMovedOnceProperty = DependencyProperty.RegisterAttached("MouseMovedOnce", typeof(bool), typeof(MouseMoveMonitor), new PropertyMetadata(false));

        public static readonly DependencyProperty ToMonitorMouseMoveProperty = DependencyProperty.RegisterAttached("ToMonitorMouseMove", typeof(bool), typeof(MouseMoveMonitor), new PropertyMetadata(false, OnToMonitorMouseMoveChanged));

        public static bool GetMouseMovedOnce(DependencyObject obj) => (bool)obj.GetValue(MouseMovedOnceProperty);

        public static bool GetToMonitorMouseMove(DependencyObject obj) => (bool)obj.GetValue(ToMonitorMouseMoveProperty);

        public static void SetToMonitorMouseMove(DependencyObject obj, bool value) => obj.SetValue(ToMonitorMouseMoveProperty, value);

        private static void OnToMonitorMouseMoveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;

            if ((bool)e.NewValue)
                element.PreviewMouseMove += OnPreviewMouseMove;
            else
                element.PreviewMouseMove -= OnPreviewMouseMove;
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                ((DependencyObject)sender).SetValue(MouseMovedOnceProperty, true);
        }
    }
}
