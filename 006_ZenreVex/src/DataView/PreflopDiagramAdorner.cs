/*
 * Draws two overlays on the 13 by 13 preflop grid, both measured from the adorned element's render
 * size. PreflopDiagramT5Lines splits the grid into blocks of five cells with thin black lines.
 * PreflopDiagramCardsMarkers writes rank letters outside the grid, above the columns and to the
 * left of the rows. Both are redrawn on every render, so they follow the element when it is
 * resized.
 */
namespace ZenreVex.DataView
{
    #region Using Directives

    using Common;

    using ZenreVex.Config;
    using ZenreVex.Common;
    using ZenreVex.Poker;

    using System.Windows.Documents;
    using System.Windows.Media;


    using System.Windows;

    #endregion

    /// <summary>
    /// Implements a T5 background lines for preflop diagram
    /// </summary>
    public partial class PreflopDiagramT5Lines : Adorner
    {
        #region Methods

        /// <summary>Called when a visual object has been rendered.</summary>
        /// <param name="drawingContext">The drawing instructions for a specific element.  This
        /// context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Setup pen;
            Rect adornedElementRect = new Rect(this.AdornedElement.RenderSize);
            // Cell sizes are fractions of the element's size, so an edge of 104 units gives cells
            // of 8 units.
            double cellWidth = adornedElementRect.Width / 13;
            double cellheight = adornedElementRect.Height / 13;

            Pen renderPen = new Pen(Brushes.Black, 0.5);

            // Vertical lines sit after the fifth and tenth columns; at 104 units they are at x =
            // 40 and x = 80.
            drawingContext.DrawLine(renderPen, new Point(5 * cellWidth, 0), new Point(5 * cellWidth, adornedElementRect.Height));
            drawingContext.DrawLine(renderPen, new Point(10 * cellWidth, 0), new Point(10 * cellWidth, adornedElementRect.Height));

            // Horizontal lines sit at the same fifth and tenth boundaries, so the grid reads as
            // blocks of 5, 5 and 3 cells each way.
            drawingContext.DrawLine(renderPen, new Point(0, 5 * cellheight), new Point(adornedElementRect.Width, 5 * cellheight));
            drawingContext.DrawLine(renderPen, new Point(0, 10 * cellheight), new Point(adornedElementRect.Width, 10 * cellheight));
        }

        #endregion
    }

    public partial class PreflopDiagramCardsMarkers : Adorner
    {
        #region Fields

        private Brush cardMarkerBrush;

        #endregion

        #region Methods

        /// <summary>
        /// The letters are placed at negative coordinates, which puts them above and to the left of
        /// the element's own bounds.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(this.AdornedElement.RenderSize);
            double cellWidth = adornedElementRect.Width / 13;
            string cards = "AKQJT98765432";

            for (int i = 0; i < 13; i++)
            {
                FormattedText fText = GetFormattedText(cards.Substring(i, 1));

                // The ace at index 0 gets no marker, so twelve letters are drawn on each side.
                if (i != 0)
                {
                    // Each letter starts a quarter cell in from its column's left edge and sits
                    // its own height plus one unit above the top edge.
                    Point topTextPos = new Point(cellWidth / 4 + cellWidth * i, -fText.Height - 1);

                    // Create text at the top
                    drawingContext.DrawText(fText, topTextPos);

                    // Create text at left
                    drawingContext.DrawText(fText, new Point((cellWidth / 4) - cellWidth, ((adornedElementRect.Height / 13) * i)));
                }
            }
        }

        /// <summary>
        /// The text is always 10-unit Arial with en-us culture, whatever the diagram size.
        /// </summary>
        private FormattedText GetFormattedText(string text)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, FontProvider.ArialTypeface, 10, cardMarkerBrush);
        }
        #endregion
    }
}
