/*
 * Border that collapses to zero size when its measured content fits within its thickness, and
 * skips drawing at near-zero height.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
    public class BorderlessEmptyBorder : Border
    {
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = base.MeasureOverride(constraint);

            // Example: thickness 1 per side and measured width 2 gives 2 <= 2, so Size() is
            // returned.
            if (size.Width <= (BorderThickness.Left + BorderThickness.Right) || 
                (size.Height <= (BorderThickness.Top + BorderThickness.Bottom)))
            {
                return new Size();
            }

            return size;
        }

        protected override void OnRender(DrawingContext dc)
        {
            if(!ActualHeight.IsAlmostZero())
                base.OnRender(dc);
        }
    }
}
