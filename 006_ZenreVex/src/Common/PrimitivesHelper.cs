/*
 * Builds filled right-angled triangles whose two legs are both edge long, in WPF coordinates where
 * y grows downward.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.Common
{
    public class PrimitivesHelper
    {
        /// <summary>
        /// The right angle sits at the bottom-left corner (0, edge).
        /// </summary>
        public static Polygon CreateTriangleDown(double edge, Brush fill)
        {
            return new Polygon
            {
                Points = new PointCollection { new Point(0, 0), new Point(edge, edge), new Point(0, edge) },
                Fill = fill
            };
        }

        /// <summary>
        /// The right angle sits at the top-right corner (edge, 0).
        /// </summary>
        public static Polygon CreateTriangleUp(double edge, Brush fill)
        {
            return new Polygon
            {
                Points = new PointCollection { new Point(0, 0), new Point(edge, 0), new Point(edge, edge) },
                Fill = fill
            };
        }
    }
}
