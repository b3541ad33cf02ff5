using System.Windows.Controls;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One card shown by its abbreviation, e.g. "Ah".
    /// </summary>
    public class CardView : TextBlock
    {
        /// <summary>
        /// Height of a card drawn width wide (a playing card is 2.5 by 3.5).
        /// </summary>
        public const double HeightToWidthRatio = 1.4;

        public CardView(Card card)
        {
            Text = card.Abbreviation;
        }

        /// <summary>
        /// The card's width; its height follows at HeightToWidthRatio.
        /// </summary>
        public double CardWidth
        {
            get { return Width; }
            set
            {
                Width = value;
                Height = value * HeightToWidthRatio;
            }
        }
    }
}
