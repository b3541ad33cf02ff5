/*
 * Builds the background layer for one diagram size: a grid of 13 rows and 13 columns that holds
 * one Border per cell, coloured by whether the cell lies above, on or below the diagonal. The
 * colours come from ConfigPreflopDiagram through lazily filled brush fields, so each view reads
 * the configuration once per brush and reuses that brush for all 169 cells. The grid's overall
 * size is set by the code that creates it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Config;
using Common;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramBackgroundView : Grid
    {
        #region Fields

        private Brush suitBg;

        private Brush offsuitBg;

        private Brush pairBg;

        #endregion

        /// <summary>
        /// The 13 by 13 cell backgrounds: suited below the diagonal, pairs on it, offsuit above,
        /// with the size's corner radius and, where the size asks for it, a pixel between cells.
        /// </summary>
        public PreflopDiagramBackgroundView(PreflopDiagramSize size)
        {
            // Default row and column definitions are star-sized, so the 13 rows and 13 columns
            // share the grid's height and width equally.
            for (int i = 0; i < 13; i++)
            {
                RowDefinitions.Add(new RowDefinition());
                ColumnDefinitions.Add(new ColumnDefinition());
            }

            for (int row = 0; row < 13; row++)
            {
                for (int col = 0; col < 13; col++)
                {
                    // A margin of 0.5 on every side leaves one unit between neighbouring cells.
                    var cell = new Border
                    {
                        Background = GetCellBrush(row, col),
                        CornerRadius = new CornerRadius(size.CornerRadius),
                        Margin = size.MarginBetwwenCells ? new Thickness(0.5) : new Thickness(0)
                    };
                    SetRow(cell, row);
                    SetColumn(cell, col);
                    Children.Add(cell);
                }
            }
        }

        private Brush SuitBG
        {
            get
            {
                // The brush is built on first use and kept for the life of this view, so later
                // configuration changes do not reach a view that already exists.
                return suitBg ?? (suitBg = ConfigPreflopDiagram.I.SuitBackground.ToBrush());
            }
        }

        private Brush OffsuitBG
        {
            get
            {
                return offsuitBg ?? (offsuitBg = ConfigPreflopDiagram.I.OffsuitBackground.ToBrush());
            }
        }

        private Brush PairBG
        {
            get
            {
                return pairBg ?? (pairBg = ConfigPreflopDiagram.I.SuitBackground.ToBrush());
            }
        }

        /// <summary>
        /// For example, (3, 1) lies below the diagonal and gets SuitBG, (2, 2) gets PairBG and (1,
        /// 3) gets OffsuitBG.
        /// </summary>
        private Brush GetCellBrush(int row, int col)
        {
            if (row > col)
            {
                return SuitBG;
            }
            else if (row == col)
            {
                return PairBG;
            }

            return OffsuitBG;
        }
    }
}
