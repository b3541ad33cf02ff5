using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static class GeometryExtensions
    {
        public static Point Shift(this Point point, double dx, double dy)
        {
            return new Point(point.X + dx, point.Y + dy);
        }

        public static Point Shift(this Point point, Point delta)
        {
            return point.Shift(delta.X, delta.Y);
        }

        /// <summary> Moves the thickness (a margin) by changing its left and top only. </summary>
        public static Thickness Shift(this Thickness thickness, double dx, double dy)
        {
            return new Thickness(thickness.Left + dx, thickness.Top + dy, thickness.Right, thickness.Bottom);
        }

        /// <summary> The point with X multiplied by scaleX and Y by scaleY. </summary>
        public static Point Scale(this Point point, double scaleX, double scaleY)
        {
            return new Point(point.X * scaleX, point.Y * scaleY);
        }

        public static Rect Shift(this Rect rect, double dx, double dy)
        {
            return new Rect(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        /// <summary> The rectangle with its position and size rounded to whole numbers. </summary>
        public static Rect Rounded(this Rect rect)
        {
            return new Rect(rect.X.Rounded(), rect.Y.Rounded(), rect.Width.Rounded(), rect.Height.Rounded());
        }

        public static Thickness Shift(this Thickness thickness, double left, double top, double right, double bottom)
        {
            return new Thickness(thickness.Left + left, thickness.Top + top, thickness.Right + right, thickness.Bottom + bottom);
        }

        public static Thickness Shift(this Thickness thickness, Thickness delta)
        {
            return thickness.Shift(delta.Left, delta.Top, delta.Right, delta.Bottom);
        }

        /// <summary> Every side multiplied by k. </summary>
        public static Thickness Multiply(this Thickness thickness, double k)
        {
            return new Thickness(thickness.Left * k, thickness.Top * k, thickness.Right * k, thickness.Bottom * k);
        }

        /// <summary> Whether no side is negative. </summary>
        public static bool IsPositive(this Thickness thickness)
        {
            return thickness.Left >= 0 && thickness.Top >= 0 && thickness.Right >= 0 && thickness.Bottom >= 0;
        }

        /// <summary> The point of the rectangle nearest to the given point (the point itself when inside). </summary>
        public static Point GetNearestPointTo(this Rect rect, Point point)
        {
            double x = point.X < rect.Left ? rect.Left : point.X > rect.Right ? rect.Right : point.X;
            double y = point.Y < rect.Top ? rect.Top : point.Y > rect.Bottom ? rect.Bottom : point.Y;
            return new Point(x, y);
        }

        /// <summary> The ScaleX and ScaleY of the element's LayoutTransform; null when it is no ScaleTransform. </summary>
        public static Point? GetScaleTransform(this FrameworkElement element)
        {
            ScaleTransform scale = element.LayoutTransform as ScaleTransform;
            if (scale == null)
                return null;
            return new Point(scale.ScaleX, scale.ScaleY);
        }

        /// <summary> The window that holds the element; null when it is in none. </summary>
        public static Window FindParentWindow(this DependencyObject element)
        {
            return Window.GetWindow(element);
        }
    }
}
