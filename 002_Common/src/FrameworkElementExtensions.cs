/*
 * Fluent helpers that set layout properties on WPF elements and return the same element, so calls
 * can be chained while building a UI in code. Two depth-first searches of the visual tree are also
 * provided. Several alignment helpers return null when given null instead of throwing, while the
 * others dereference el directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace Common;

public static class FrameworkElementExtensions
{
    public static T WithOpacity<T>(this T el, double opacity) where T : FrameworkElement
    {
        el.Opacity = opacity;
        return el;
    }

    /// <summary>
    /// Every argument has a default, so WithMargin() alone gives a 6-unit left margin and zero
    /// elsewhere; the whole Thickness is replaced, not merged.
    /// </summary>
    public static T WithMargin<T>(this T el, double left = 6, double top = 0, double right = 0,
        double bottom = 0)
        where T : FrameworkElement
    {
        el.Margin = new Thickness { Left = left, Top = top, Right = right, Bottom = bottom };
        return el;
    }

    /// <summary>
    /// Moves the element by adding to its left and top margins while keeping right and bottom; for
    /// example, a margin of (6,0,0,0) shifted by (4,10) becomes (10,10,0,0).
    /// </summary>
    public static void ShiftMargin(this FrameworkElement el, double dx, double dy)
    {
        el.WithMargin(el.Margin.Left + dx, el.Margin.Top + dy, el.Margin.Right, el.Margin.Bottom);
    }

    public static void ShiftMargin(this FrameworkElement el, Point p) =>
        el.ShiftMargin(p.X, p.Y);

    /// <summary>
    /// Each flag picks one side: left=true gives Left and false gives Right, and top=true gives Top
    /// and false gives Bottom, so Center and Stretch cannot be reached through this method.
    /// </summary>
    public static T Align<T>(this T el, bool left = true, bool top = true, bool right = false,
        bool bottom = false)
        where T : FrameworkElement
    {
        el.VerticalAlignment = top ? VerticalAlignment.Top : VerticalAlignment.Bottom;
        el.HorizontalAlignment =
            left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
        return el;
    }

    public static T AlignToLeft<T>(this T el) where T : FrameworkElement
    {
        el.HorizontalAlignment = HorizontalAlignment.Left;
        return el;
    }

    public static T AlignLeftCenter<T>(this T el) where T : FrameworkElement
    {
        el.VerticalAlignment = VerticalAlignment.Center;
        el.HorizontalAlignment = HorizontalAlignment.Left;
        return el;
    }

    public static T AlignLeftBottom<T>(this T el) where T : FrameworkElement
    {
        // A null element yields null rather than throwing.
        if (el == null!) return null!;

        el.VerticalAlignment = VerticalAlignment.Bottom;
        el.HorizontalAlignment = HorizontalAlignment.Left;
        return el;
    }

    public static T AlignBottom<T>(this T el) where T : FrameworkElement
    {
        if (el == null!) return null!;

        el.VerticalAlignment = VerticalAlignment.Bottom;
        return el;
    }

    public static T AlignLeftTop<T>(this T el) where T : FrameworkElement
    {
        if (el == null!) return null!;

        el.VerticalAlignment = VerticalAlignment.Top;
        el.HorizontalAlignment = HorizontalAlignment.Left;
        return el;
    }

    public static T AlignRightCenter<T>(this T el) where T : FrameworkElement
    {
        if (el == null!) return null!;

        el.VerticalAlignment = VerticalAlignment.Center;
        el.HorizontalAlignment = HorizontalAlignment.Right;
        return el;
    }

    public static T AlignRightTop<T>(this T el) where T : FrameworkElement
    {
        if (el == null!) return null!;

        el.VerticalAlignment = VerticalAlignment.Top;
        el.HorizontalAlignment = HorizontalAlignment.Right;
        return el;
    }

    public static T AlignToCenter<T>(this T el) where T : FrameworkElement
    {
        el.VerticalAlignment = VerticalAlignment.Center;
        el.HorizontalAlignment = HorizontalAlignment.Center;
        return el;
    }

    public static T AlignToStretchCenter<T>(this T el) where T : FrameworkElement
    {
        el.VerticalAlignment = VerticalAlignment.Center;
        el.HorizontalAlignment = HorizontalAlignment.Stretch;
        return el;
    }

    /// <summary>
    /// To find a child element inside any given PARENT ELEMENT
    /// eg: FrameworkElement textBox = gridUserControl.FindChild("textBox") as FrameworkElement;
    /// 
    /// It doesnt matter how deep you are.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static DependencyObject? FindChild(this DependencyObject parent, string name)
    {
        // simple test cases for performance - avoid looping and recursive
        if (string.IsNullOrEmpty(name)) return null!;
        // The starting element is checked first, so a match on it is returned without walking its
        // children.
        if (parent is FrameworkElement element && element.Name == name)
            return parent;

        DependencyObject? foundChild = null;

        // ApplyTemplate builds a control's template if it has not been applied yet, so parts
        // defined in the template are visible to VisualTreeHelper before the search.
        if (parent is FrameworkElement fe)
            fe.ApplyTemplate();

        if (parent == null!) return null!;

        var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        // The search is depth-first in child order: the first child subtree that contains a match
        // wins and later siblings are not searched, and a name found nowhere gives null.
        for (int i = 0; i < childrenCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);

            foundChild = child.FindChild(name);
            if (foundChild != null)
            {
                break;
            }
        }

        return foundChild;
    }

    /// <summary>
    /// Runs the same depth-first walk but matches by type instead of name; because the parent is
    /// tested first, calling this on an element that is already a T returns that element, not a
    /// descendant.
    /// </summary>
    public static T? FindChild<T>(this DependencyObject parent) where T : DependencyObject
    {
        if (parent == null) return null;

        if (parent is T parentT)
            return parentT;

        DependencyObject? foundChild = null;
        if (parent is FrameworkElement element)
        {
            element.ApplyTemplate();
        }

        var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < childrenCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);

            foundChild = child.FindChild<T>();
            if (foundChild != null) break;
        }

        return foundChild as T;
    }

    public static T WithMaxHeight<T>(this T el, double maxHeight) where T : FrameworkElement
    {
        el.MaxHeight = maxHeight;
        return el;
    }

    public static T WithMaxWidth<T>(this T el, double maxWidth) where T : FrameworkElement
    {
        el.MaxWidth = maxWidth;
        return el;
    }

    /// <summary>
    /// Constrained to Control because Padding is defined there and not on FrameworkElement.
    /// </summary>
    public static T WithPadding<T>(this T el, double left, double top = 0, double right = 0,
        double bottom = 0) where T : Control
    {
        el.Padding = new Thickness(left, top, right, bottom);
        return el;
    }
}
