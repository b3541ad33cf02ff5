using System.Windows;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Where a seat is drawn in the replayer; chips fly to and from its center.
    /// </summary>
    public struct ReplayerSeatBounds
    {
        public Rect Rect;

        public Point Center => new Point(Rect.X + Rect.Width / 2, Rect.Y + Rect.Height / 2);
    }
}
