using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// A control that draws its elements itself (the preflop and postflop diagrams) and tells which
    /// of them lies under a point (DrawnElementMouseEvents).
    /// </summary>
    public interface IDrawnElementsHitTester
    {
        /// <returns> The drawn element at the point, or null. </returns>
        object GetHitedDrawnElement(Point point);
    }
}
