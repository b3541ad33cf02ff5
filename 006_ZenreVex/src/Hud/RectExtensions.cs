using System.Windows;

namespace ZenreVex.Hud
{
    public static class RectExtensions
    {
        /// <summary>
        /// The rect shrunk by the margin on each edge.
        /// </summary>
        public static Rect SubsctractMargin(this Rect rect, double margin)
        {
            return new Rect(rect.Left + margin, rect.Top + margin, rect.Width - 2.0 * margin, rect.Height - 2.0 * margin);
        }

        /// <summary>
        /// The rect with its top edge moved up by delta (a negative delta cuts the top off).
        /// </summary>
        public static Rect ExtentTop(this Rect rect, double delta)
        {
            return new Rect(rect.Left, rect.Top - delta, rect.Width, rect.Height + delta);
        }
    }
}
