using System.Runtime.CompilerServices;
using System.Text;

namespace CalsaLia.PokerMasterCore.Helpers
{
    public static class CardsHelper
    {
        private const string Ranks = "23456789TJQKA";
        private const string Suits = "cdhs";

        /// <summary>
        /// Card ids run from 0 to 51: the id modulo 13 is the rank (0 is a deuce, 12 an ace) and the
        /// id divided by 13 the suit (clubs, diamonds, hearts, spades). Example: {12, 50} gives
        /// "AcQs".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ParseCards(int[] cardIds)
        {
            var cards = new StringBuilder();
            foreach (var cardId in cardIds)
            {
                cards.Append(Ranks[cardId % 13]).Append(Suits[cardId / 13]);
            }

            return cards.ToString();
        }
    }
}
