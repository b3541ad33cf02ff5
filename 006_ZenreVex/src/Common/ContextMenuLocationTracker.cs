/*
 * Attached properties that record where the mouse was when a ContextMenu opened. Setting Enable on
 * a ContextMenu adds or removes one shared static Opened handler. That handler reads the mouse
 * position relative to the menu's PlacementTarget, adjusts it when the target is a ScrollViewer,
 * and stores it in OpenLocationPoint on the menu itself, where other code can read it through
 * GetOpenLocationPoint.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class ContextMenuLocationTracker
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(ContextMenuLocationTracker),
                new PropertyMetadata(false, TrackContextMenuLocationChanged));

        /// <summary>
        /// Defaults to (0,0), which is what callers read if the menu has never opened while
        /// tracking was enabled.
        /// </summary>
        public static readonly DependencyProperty OpenLocationPointProperty =
            DependencyProperty.RegisterAttached("OpenLocationPoint", typeof(Point), typeof(ContextMenuLocationTracker),
                new PropertyMetadata(new Point()));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }
        public static Point GetOpenLocationPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(OpenLocationPointProperty);
        }

        public static void SetOpenLocationPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(OpenLocationPointProperty, value);
        }

        private static void TrackContextMenuLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ContextMenu contextMenu)) return;
            if (!(e.NewValue is bool value)) return;
            
            if (value)
            {
                // The handler is a single static method, so the matching -= below removes exactly
                // this subscription.
                contextMenu.Opened += ContextMenu_Opened;
                return;
            }

            contextMenu.Opened -= ContextMenu_Opened;
        }
        private static void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Opened is a routed event, so this check keeps only the menu's own event and ignores
            // any routed up from descendants.
            if (sender != e.OriginalSource) return;
            if (!(e.OriginalSource is ContextMenu cm)) return;
            
            var point = Mouse.GetPosition(cm.PlacementTarget);
            
            // For a ScrollViewer target, the point is passed through Shift together with the
            // viewer's ContentHorizontalOffset and VerticalOffset before it is stored.
            if(cm.PlacementTarget is ScrollViewer sv)
            {
                point = point.Shift(sv.ContentHorizontalOffset, sv.VerticalOffset);
            }
            
            // The point is stored on the menu rather than on the target, so each menu keeps its
            // own last open location.
            SetOpenLocationPoint(cm, point);
        }
    }
}
