using System.Windows.Controls;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One card shown by its abbreviation, e.g. "Ah".
    /// </summary>
    public class CardView : TextBlock
    {
        public CardView(Card card)
        {
            Text = card.Abbreviation;
        }
    }
}
