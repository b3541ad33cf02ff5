/*
 * Centers an item of an ItemsControl in its scrolling viewport. It tries at once and, if that
 * fails, asks a ListBox to bring the item into view and retries once at Loaded dispatcher
 * priority. Each attempt walks up from the item's container to the ScrollContentPresenter, picks
 * the IScrollInfo that really scrolls, and sets offsets that put the container's center
 * mid-viewport, clamped to the scrollable range.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZenreVex.Common.Extensions
{
    public static class ItemsControlExtensions
    {
        public static void ScrollToCenterOfView(this ItemsControl itemsControl, object item)
        {
            #region Scroll immediately if possible

            // Fails when the container isn't generated yet, as under virtualization, or no
            // presenter is found; the queued retry runs after pending layout, once ScrollIntoView
            // may have realized the container.
            if (!itemsControl.TryScrollToCenterOfView(item))
            {
                // Otherwise wait until everything is loaded, then scroll 
                if (itemsControl is ListBox)
                    ((ListBox) itemsControl).ScrollIntoView(item);

                itemsControl.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action) delegate
                {
                    itemsControl.TryScrollToCenterOfView(item);   
                });
            }

            #endregion // Scroll immediately if possible
        }

        /// <summary>
        /// Scrolls the specified item into view, if ItemsControl is within a ScrollViewer.
        /// </summary>
        /// <param name="itemsControl">The ItemsControl hosting the item.</param>
        /// <param name="item">The item to scroll into view.</param>
        private static bool TryScrollToCenterOfView(this ItemsControl itemsControl, object item)
        {
            #region Validation

            var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
            if (container == null)
                return false;

            #endregion // Validation

            #region Find the ScrollContentPresenter

            ScrollContentPresenter presenter = null;
            // Stops at the ItemsControl itself, so only a presenter inside the control's own
            // template counts, not an outer ScrollViewer's.
            for (Visual vis = container; vis != null && vis != itemsControl; vis = VisualTreeHelper.GetParent(vis) as Visual)
                if ((presenter = vis as ScrollContentPresenter) != null)
                    break;

            if (presenter == null)
                return false;

            System.Windows.Controls.Primitives.IScrollInfo scrollInfo; // Find the IScrollInfo

            // Without content scrolling the presenter scrolls in pixels; otherwise the content, or
            // the items panel under the ItemsPresenter, is used if it implements IScrollInfo, else
            // the presenter.
            if (!presenter.CanContentScroll)
                scrollInfo = presenter            ;
            else if ((scrollInfo = presenter.Content as IScrollInfo) == null) // Real scrolling interface
                if ((scrollInfo = FindVisualChild(presenter.Content as ItemsPresenter) as IScrollInfo) == null)
                    scrollInfo = presenter;

            #endregion // Find the ScrollContentPresenter

            #region Calculate the container rect

            var size = container.RenderSize;
            // The container's center in viewport-relative coordinates; adding the offsets makes it
            // extent-relative, e.g. Y 50 with offset 300 becomes 350.
            var rect = container.TransformToAncestor((Visual) scrollInfo).Transform(new Point(size.Width / 2, size.Height / 2));
            rect.Y += scrollInfo.VerticalOffset;                 // Take into account vertical scrolling
            rect.X += scrollInfo.HorizontalOffset;                 // Take into account horizontal scrolling

            #endregion // Calculate the container rect

            #region Handle stackpanels (adjust for item width when orientation is horizontal)

            // When these panels are the IScrollInfo they scroll one unit per item, so the position
            // becomes index plus half an item: index 7 gives 7.5.
            if (scrollInfo is StackPanel || scrollInfo is VirtualizingStackPanel)
            {
                var offset = itemsControl.ItemContainerGenerator.IndexFromContainer(container) + 0.5;

                if ((scrollInfo is StackPanel ? ((StackPanel)scrollInfo).Orientation : ((VirtualizingStackPanel)scrollInfo).Orientation)
                    == System.Windows.Controls.Orientation.Horizontal)
                    rect.X = offset;
                else
                    rect.Y = offset;
            }

            #endregion // Handle stackpanels (adjust for item width when orientation is horizontal)

            #region Execute the scroll

            // Only axes that can scroll are changed; true is returned even if neither was.
            if (scrollInfo.CanVerticallyScroll) scrollInfo.SetVerticalOffset(CalculateScrollOffset(rect.Y, scrollInfo.ViewportHeight, scrollInfo.ExtentHeight));
            if (scrollInfo.CanHorizontallyScroll) scrollInfo.     SetHorizontalOffset(CalculateScrollOffset(rect.X, scrollInfo.ViewportWidth, scrollInfo.ExtentWidth));

            #endregion // Execute the scroll

            return true;
        }

        /// <summary>
        /// Subtracts half the viewport and clamps to 0..extent minus viewport: childPos 500,
        /// viewport 200, extent 1000 gives 400; childPos 950 gives 800.
        /// </summary>
        private static double CalculateScrollOffset(double childPos, double viewportSize, double extentSize)
        {
            return System.Math.Min(extentSize - viewportSize, System.Math.Max(0, childPos - (viewportSize / 2)));
        }

        /// <summary>
        /// Returns the first visual child, or null for a null visual or one without children.
        /// </summary>
        private static DependencyObject FindVisualChild(Visual visual)
        {
            if (visual == null)
                return null;

            if (VisualTreeHelper.GetChildrenCount(visual) == 0)
                return null;

            return VisualTreeHelper.GetChild(visual, 0);
        }
    }
}
