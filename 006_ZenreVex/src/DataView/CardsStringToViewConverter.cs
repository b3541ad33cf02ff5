using System.Linq;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public static class CardsStringToViewConverter
    {
        /// <summary>
        /// The cards of a string such as "AhJs", one CardView each, left to right.
        /// </summary>
        public static StackPanel Convert(string cards)
        {
            return new StackPanel { Orientation = Orientation.Horizontal }
                .WithChildren(cards.GetCards().Select(x => new CardView(x)).ToArray());
        }
    }
}
