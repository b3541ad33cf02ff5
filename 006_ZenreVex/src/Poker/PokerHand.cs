using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The best five-card hand found in some cards: its rank and the ranks (2 to 14) of its cards
    /// in the order that decides ties, the pair or set first, then the kickers.
    /// </summary>
    public class PokerHand
    {
        public PokerHands Type { get; set; }

        public int TopCardNmb { get; set; }

        public int SecondCardNmb { get; set; }

        public int ThirdCardNmb { get; set; }

        public int FourthCardNmb { get; set; }

        public int FifthCardNmb { get; set; }

        /// <summary>
        /// The cards that make the hand.
        /// </summary>
        public List<Card> Cards { get; set; }
    }
}
