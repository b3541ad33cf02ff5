using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view that draws its elements itself and names the drawn element at a point (null for
    /// none).
    /// </summary>
    public interface IDrawnElementsHitTester
    {
        object GetHitedDrawnElement(Point point);
    }
}
