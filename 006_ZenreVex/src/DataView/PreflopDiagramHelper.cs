/*
 * Maps between the 13 by 13 preflop grid and hand names, and attaches the grid overlays. A cell
 * number is row * 13 + column, from 0 to 168. Rank 0 is the ace, pairs lie on the diagonal, suited
 * hands lie above it (row < column) and offsuit hands below it. ToPreflopCellAbbr and
 * GetCellNmbFromAJs are inverses over these names, and GetCellWeight counts the card combinations
 * for a cell.
 */
namespace ZenreVex.DataView
{
    #region Using Directives

    using global::Common;

    using ZenreVex.Config;
    using ZenreVex.Model;
    using ZenreVex.Poker;

    using System.Collections.Generic;

    using System.Windows;
    using System.Windows.Documents;

    #endregion

    public static class PreflopDiagramHelper
    {
        #region Static Fields

        public static List<char> Suits = new List<char> { 's', 'c', 'h', 'd' };

        #endregion

        #region Methods

        public static void SetAdorners(FrameworkElement diagramControl, PreflopDiagramSize size)
        {
            // This is null when the element has no adorner layer among its ancestors, for example
            // before it is in a visual tree; nothing is changed in that case.
            AdornerLayer controlAdornerLayer = AdornerLayer.GetAdornerLayer(diagramControl);

            if (controlAdornerLayer == null)
            {
                return;
            }

            // Old overlays are removed first so that repeated calls, such as after a size change,
            // do not stack duplicates, and so that a size without lines or markers loses them.
            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramCardsMarkers));

            diagramControl.RemoveAdornersByType(typeof(PreflopDiagramT5Lines));

            if (size.ShowGridLines)
            {
                controlAdornerLayer.Add(new PreflopDiagramT5Lines(diagramControl));
            }

            if (size.ShowCardMarkers)
            {
                controlAdornerLayer.Add(new PreflopDiagramCardsMarkers(diagramControl));
            }
        }

        public static string ToPreflopCellAbbr(this int cellNmb)
        {
            int row = cellNmb / 13;
            int col = cellNmb % 13;

            return ToPreflopCellAbbr(row, col);
        }

        public static string ToPreflopCellAbbr(int row, int col)
        {
            // This string runs from low to high, so index 12 - n turns grid position n into its
            // rank: position 0 is the ace and position 12 is the deuce.
            string A23456789TJQKA = "23456789TJQKA";
            string card1 = "", card2 = "", suf = "";

            // For example, (1, 1) gives KK with the single rank repeated, (0, 1) lies above the
            // diagonal and gives AKs, and (1, 0) gives AKo.
            if (row == col)
            {
                card1 = A23456789TJQKA[12 - col].ToString();
            }
            else if (row > col)
            {
                card1 = A23456789TJQKA[12 - col].ToString();
                card2 = A23456789TJQKA[12 - row].ToString();
                suf = "o";
            }
            else
            {
                card1 = A23456789TJQKA[12 - row].ToString();
                card2 = A23456789TJQKA[12 - col].ToString();
                suf = "s";
            }

            return card1 +
                (string.IsNullOrEmpty(card2) ? card1 : card2) + suf;
        }

        public static int GetCellNmb(string cards)
        {
            return new PocketCardsHoldem(cards).GetPreflopCellNmb();
        }

        public static int GetCellNmbFromAJs(string cards)
        {
            string A23456789TJQKA = "AKQJT98765432";
            bool suitedHand = cards.EndsWith("s");
            // Here the ranks run from high to low, matching grid order directly. AKs gives indexes
            // 0 and 1 and lands on cell 1, while AKo swaps them and lands on cell 13.
            int firstCardIdx = A23456789TJQKA.IndexOf(cards[0]);
            int secondCardIdx = A23456789TJQKA.IndexOf(cards[1]);

            if (suitedHand)
            {
                return GetCellNmb(firstCardIdx, secondCardIdx);
            }
            else
            {
                return GetCellNmb(secondCardIdx, firstCardIdx);
            }
        }

        public static int GetCellNmb(int row, int column)
        {
            return row * 13 + column;
        }

        /// <summary>
        /// Counts the two-card combinations a cell stands for: 6 for a pair, 4 for a suited hand
        /// and 12 for an offsuit hand, so all 169 cells add up to 1326.
        /// </summary>
        public static int GetCellWeight(int cellNmb)
        {
            int row = cellNmb / 13;
            int column = cellNmb % 13;

            if (row == column)
            {
                return 6;
            }
            else if (row > column)
            {
                return 12;
            }
            else if (row < column)
            {
                return 4;
            }
            else
            {
                throw new System.ArgumentException(cellNmb.ToString());
            }
        }

        public static int GetColumn(int cellNmb)
        {
            return cellNmb % 13;
        }

        public static int GetRow(int cellNmb)
        {
            return cellNmb / 13;
        }
        #endregion
    }
}
