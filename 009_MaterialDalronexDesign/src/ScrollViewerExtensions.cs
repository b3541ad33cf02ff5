using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign {
    public static class ScrollViewerExtensions {
        /// <summary>
        /// The element inside a new scroll viewer that scrolls vertically when needed; with
        /// verticalOnly the element gets no horizontal scrolling and keeps to the viewer's width.
        /// </summary>
        public static ScrollViewer PackedIntoScrollViewer(this UIElement element, bool verticalOnly) {
            return new ScrollViewer {
                Content = element,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = verticalOnly ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto
            };
        }
    }
}
