using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The community cards of a hand, read from a string of two characters per card ("AcAd7c").
    /// </summary>
    public partial class Board
    {
        public Board(string boardStr)
        {
            this.BoardStr = boardStr;
            this.Cards = boardStr.GetCards();
        }

        public string BoardStr { get; }

        public List<Card> Cards { get; }

        /// <summary>
        /// The card the street dealt last: the third card on the flop, the fourth on the turn, the
        /// fifth on the river.
        /// </summary>
        public Card GetBoardLastCard(Streets street)
        {
            return this.Cards[(int)street - 1];
        }
    }
}
