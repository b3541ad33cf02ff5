namespace ZenreVex.Poker
{
    public partial class Card
    {
        /// <summary>
        /// Builds a card from its two-character abbreviation, e.g. "Ah"; an unknown rank or suit throws ArgumentException.
        /// </summary>
        public Card(string abbreviation)
            : this(abbreviation.Substring(0, 1).ToCardRank(), abbreviation[1].ToSuits(), abbreviation[0], abbreviation[1])
        {
        }

        private Card(int rank, Suits suit, char rankChar, char suitChar)
        {
            Rank = rank;
            Suit = suit;
            Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit);
            RankAbbreviation = rankChar.ToString();
            Abbreviation = RankAbbreviation + suitChar;
        }
    }
}
