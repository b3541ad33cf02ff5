/*
 * Gives an element's layout slot as a rectangle in another visual's coordinates, by passing the
 * slot through the element's transform to that visual.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public static class FrameworkElementExtentions
    {
        public static Rect GetBoundsRelativeTo(this FrameworkElement element, Visual relativeTo)
        {
            return element.TransformToVisual(relativeTo).TransformBounds(LayoutInformation.GetLayoutSlot(element));
        }
    }
}
