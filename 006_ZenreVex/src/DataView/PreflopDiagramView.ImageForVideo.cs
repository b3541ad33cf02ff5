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

        private Brush SuitBG
        {
            get
            {
                // Brushes are built once per view from the config and cached, so later config
                // changes are not picked up by an existing instance.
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
                // Pairs use the suited background colour, not a separate pair colour.
                return pairBg ?? (pairBg = ConfigPreflopDiagram.I.SuitBackground.ToBrush());
            }
        }

        private Brush GetCellBrush(int row, int col)
        {
            // Below the diagonal (row > col) gets SuitBG, the diagonal PairBG, and above it
            // OffsuitBG.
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
