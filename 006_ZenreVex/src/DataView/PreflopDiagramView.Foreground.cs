using ZenreVex.Poker;
using System.Windows.Controls;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramForegroundView : Grid
    {
        /// <summary>
        /// The abbreviation of each of the 13 by 13 cells ("AKs", "QQ"), centred in its cell, at
        /// the size's font; the layer is as large as the diagram.
        /// </summary>
        public PreflopDiagramForegroundView(PreflopDiagramSize size)
        {
            Width = size.Edge;
            Height = size.Edge;
            for (int i = 0; i < 13; i++)
            {
                RowDefinitions.Add(new RowDefinition());
                ColumnDefinitions.Add(new ColumnDefinition());
            }

            for (int row = 0; row < 13; row++)
            {
                for (int col = 0; col < 13; col++)
                {
                    var textBlock = new TextBlock
                    {
                        Text = PreflopDiagramHelper.ToPreflopCellAbbr(row, col),
                        FontSize = size.CellAbbrFontSize,
                        FontWeight = size.AbbreviationFontWeight,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    SetRow(textBlock, row);
                    SetColumn(textBlock, col);
                    Children.Add(textBlock);
                }
            }
        }
    }
}
