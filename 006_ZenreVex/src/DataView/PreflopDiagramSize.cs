using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One of the allowed sizes of a preflop diagram (PreflopDiagramAllowedSizes.Sizes) and how
    /// much detail a diagram of that size draws.
    /// </summary>
    public class PreflopDiagramSize
    {
        public int Id { get; set; }

        /// <summary>
        /// Width and height of the whole 13 x 13 diagram.
        /// </summary>
        public double Edge { get; set; }

        public bool ShowCardMarkers { get; set; }

        public bool ShowGridLines { get; set; }

        public bool MarginBetwwenCells { get; set; }

        public double CornerRadius { get; set; }

        public bool ShowCellAbbreviations { get; set; }

        public double CellAbbrFontSize { get; set; }

        public FontWeight AbbreviationFontWeight { get; set; } = FontWeights.Normal;

        public bool ShowHandsCounts { get; set; }

        public double HandsCountFontSizeReduced { get; set; }
    }
}
