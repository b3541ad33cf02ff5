using System;
using System.Windows;

namespace ZenreVex.Common
{
    public static class RectExtensions
    {
        /// <summary> The point of the rect nearest to the given point (the point itself when inside). </summary>
        public static Point GetNearestPointTo(Rect rect, Point point)
        {
            return new Point(Math.Min(Math.Max(point.X, rect.Left), rect.Right), Math.Min(Math.Max(point.Y, rect.Top), rect.Bottom));
        }

        /// <summary> True when the rect lies wholly inside the other one (edges may touch). </summary>
        public static bool IsCoveredBy(this Rect rect, Rect other)
        {
            return other.Contains(rect);
        }

        /// <summary> True when the two rects share some area (touching edges do not count). </summary>
        public static bool OverlayedBy(this Rect rect, Rect other)
        {
            return rect.Left < other.Right && other.Left < rect.Right && rect.Top < other.Bottom && other.Top < rect.Bottom;
        }

        public static Point Center(this Rect rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }
    }

    public static class ThicknessExtensions
    {
        /// <summary> Each side divided by its own divisor. </summary>
        public static Thickness Divide(this Thickness thickness, double left, double top, double right, double bottom)
        {
            return new Thickness(thickness.Left / left, thickness.Top / top, thickness.Right / right, thickness.Bottom / bottom);
        }

        public static SerializableThickness ToSerializableThickness(this Thickness thickness)
        {
            return new SerializableThickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }

        /// <summary> True when every side is zero. </summary>
        public static bool IsDefault(this Thickness thickness)
        {
            return thickness.Left == 0 && thickness.Top == 0 && thickness.Right == 0 && thickness.Bottom == 0;
        }
    }
}
