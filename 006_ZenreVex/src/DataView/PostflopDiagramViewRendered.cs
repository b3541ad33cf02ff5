/*
 * Draws a bar-style diagram from a logical view whose cells give their position and size as
 * fractions of this control's actual size. OnRender fills each cell as a rectangle standing on the
 * bottom edge and, when the cell asks for it, centres a hands-count or percent label that fits
 * inside. After the cells, an optional "weak" percentage label is drawn near the left edge.
 * GetHitedDrawnElement maps a point back to a cell by its horizontal span only.
 */
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    public class PostflopDiagramViewRendered : Border, IDrawnElementsHitTester
    {
        private readonly PostflopDiagramViewLogical logicalView;
        private readonly BrushCache brushCache;

        public PostflopDiagramViewRendered(PostflopDiagramViewLogical logicalView, BrushCache brushCache)
        {
            this.logicalView = logicalView;
            this.brushCache = brushCache;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext dc)
        {
            foreach (var drawInfo in this.logicalView.Cells)
            {
                // Start and width are truncated to whole pixels, and the extra pixel makes a cell
                // reach at least the next cell's start. With width 201, start 0.1 and width 0.3,
                // the cell spans 20 to 81 and the next cell starts at 80.
                var startPointX = (int)(ActualWidth * drawInfo.RelativeStartPointX);
                var cellWidth = (int)(ActualWidth * drawInfo.RelativeWidth) + 1;
                var cellHeight = ActualHeight * drawInfo.RelativeHeight;
                // The top is measured down from the control's top, so every cell is aligned to the
                // bottom edge whatever its height.
                var startPointY = ActualHeight * (1 - drawInfo.RelativeHeight);

                dc.DrawRectangle(
                   this.brushCache.GetBrush(drawInfo.Background),
                   null,
                   new Rect(
                      startPointX,
                      startPointY,
                      cellWidth,
                      cellHeight));


                if (!drawInfo.ShowHandsCount && !drawInfo.ShowPercents)
                {
                    continue;
                }

                // When both flags are set, the hands count is shown rather than the percents.
                var valueToRender = drawInfo.ShowHandsCount ? drawInfo.HandsCount : drawInfo.Percents;
                var text = this.CreateText(
                   valueToRender.ToString(CultureInfo.InvariantCulture),
                   drawInfo.HandsCountFontSize,
                   drawInfo.HandsCountForeground);

                // A label as wide as the cell or wider is dropped rather than clipped.
                if (text.Width >= cellWidth)
                {
                    continue;
                }

                // The label is centred horizontally in the cell. A vertical cell puts it on the
                // bottom edge; otherwise it is centred within the first cellHeight pixels from the
                // control's top, not from the cell's own top.
                dc.DrawText(
                   text,
                   new Point(
                      startPointX + ((cellWidth - text.Width) / 2),
                      drawInfo.IsVertical
                         ? ActualHeight - text.Height
                         : (cellHeight - text.Height) / 2));
            }

            if (!this.logicalView.ShowWeakHandsPercent)
            {
                return;
            }

            // This label is drawn after all cells, so it paints over them.
            var formattedText = this.CreateText(
               this.logicalView.WeakHandsPercent.ToString(CultureInfo.InvariantCulture) + " weak",
               ConfigPostflopDiagram.I.WeakHandsPercentFontSize,
               "Black",
               FontProvider.ArialTypefaceBold);

            dc.DrawText(formattedText, new Point(8, (ActualHeight - formattedText.Height) / 2));
        }

        /// <summary>
        /// Uses the regular Arial typeface unless a typeface is passed, and resolves the colour
        /// name through the shared brush cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FormattedText CreateText(string text, double fontSize, string foreground, Typeface typeFace = null)
        {
            return new FormattedText(
               text,
               CultureInfo.InvariantCulture,
               FlowDirection.LeftToRight,
               typeFace ?? FontProvider.ArialTypeface,
               fontSize,
               this.brushCache.GetBrush(foreground));
        }

        /// <summary>
        /// Returns the first cell in Cells order whose span, open on the left and closed on the
        /// right, contains point.X, or null if none does; the Y coordinate is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetHitedDrawnElement(Point point)
        {
            return this.logicalView.Cells.FirstOrDefault(
               x =>
                  (x.RelativeStartPointX * this.ActualWidth < point.X) &&
                  (point.X <= (x.RelativeWidth + x.RelativeStartPointX) * this.ActualWidth));
        }
    }
}
