/*
 * Setting the attached property finds the control's ScrollViewer, which is the control itself if
 * it is one or otherwise a child found by FindChild. It then subscribes to that viewer's scroll
 * changes. On each downward change, the handler reads the observer currently set on the control
 * and passes it the extent height, vertical offset and viewport height.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Attached property that watches the ScrollViewer of a control and passes
    /// downward vertical scrolling to an IVerticalScrollingObserver.
    /// </summary>
    public class ScrollingObserverHelper
    {
        public static readonly DependencyProperty VerticalScrollingObserverProperty = DependencyProperty
            .RegisterAttached("VerticalScrollingObserver",
                typeof(IVerticalScrollingObserver), typeof(ScrollingObserverHelper),
                new PropertyMetadata(null, OnVerticalScrollingObserverAttached)
            );

        public static IVerticalScrollingObserver GetVerticalScrollingObserver(DependencyObject obj)
        {
            return (IVerticalScrollingObserver) obj.GetValue(VerticalScrollingObserverProperty);
        }

        public static void SetVerticalScrollingObserver(DependencyObject obj, IVerticalScrollingObserver value)
        {
            obj.SetValue(VerticalScrollingObserverProperty, value);
        }

        private static void OnVerticalScrollingObserverAttached(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var parentControl = o;

            // Only a non-null value subscribes. Each non-null assignment adds another handler, so
            // after two assignments the current observer is called twice per scroll. Because the
            // handler reads the property anew each time, setting null later stops the calls.
            if (e.NewValue != null)
            {
                // The cast throws if the element is neither a ScrollViewer nor a FrameworkElement.
                // If no viewer is found, nothing is subscribed and the observer is never called.
                var scrollViewer = parentControl as ScrollViewer ?? ((FrameworkElement) parentControl).FindChild<ScrollViewer>();

                if (scrollViewer != null)
                {
                    scrollViewer.ScrollChanged += (s, e1) =>
                    {
                        // Upward scrolling, zero change and purely horizontal scrolling are all
                        // ignored.
                        if (e1.VerticalChange > 0d)
                        {
                            GetVerticalScrollingObserver(parentControl)?.OnVerticalScroll(
                                scrollViewer.ExtentHeight, scrollViewer.VerticalOffset,
                                scrollViewer.ViewportHeight);
                        }
                    };
                }
            }
        }
    }
}
