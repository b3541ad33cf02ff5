/*
 * Holds a Texas Hold'em starting hand of exactly two cards, with the higher rank first. TryParse
 * and FromCards both end in the list constructor. That constructor calls InitCards to set the
 * ordered cards, the exact text such as "AhQd" and the grouped text such as "AQo", "AQs" or "QQ".
 * GetPreflopCellNmb places the hand in a 13 by 13 starting-hand grid. Equals(string) accepts the
 * exact text in either card order.
 */
using System.Collections.Generic;

namespace ZenreVex.Poker
{
    public partial class PocketCardsHoldem : System.IEquatable<string>, IPocketCards
    {
        public string AbbreviationAJo { get; private set; }
        /// <summary>
        /// Eg. // AhQd // AdKs // JcQh // AcKc // 9d9c // 8h8s // 7s2d // 4d3d
        /// </summary>
        public string AbbreviationAhJs { get; private set; }
        public Card HighCard { get; private set; }
        public Card LowCard { get; private set; }
        public List<Card> Cards { get; private set; }

        /// <summary>
        /// Should receive only string with exactly 4 chars used in database (AhQd)
        /// </summary>
        public static PocketCardsHoldem TryParse(string abbreviationAhJs)
        {
            // A null string or a length other than four returns null, and so does either half
            // failing Card.TryParse.
            if (abbreviationAhJs != null && abbreviationAhJs.Length == 4)
            {
                Card cardHighSuits = Card.TryParse(abbreviationAhJs.Substring(0, 2));
                Card cardLowSuits = Card.TryParse(abbreviationAhJs.Substring(2, 2));
                if (cardHighSuits != null && cardLowSuits != null)
                return new PocketCardsHoldem(new List<Card> { cardHighSuits, cardLowSuits });
            }

            return null;
        }

        public PocketCardsHoldem(List<Card> listCards)
        {
            if (listCards == null)
            {
                throw new System.ArgumentException("listCards is null");
            }
            else if (listCards.Count != 2)
            {
                throw new System.ArgumentException(string.Format("Invalid amount of cards in listCards. Expected 2 but was \"{0}\"", listCards.Count));
            }
            else
            {
                InitCards(listCards[0], listCards[1]);
            }
        }

        public static PocketCardsHoldem FromCards(params Card[] cards)
        {
            List<Card> listCards = new List<Card>();
            foreach (Card card in cards)
            {
                // A null card makes this method return null instead of throwing, but a count other
                // than two still throws from the constructor.
                if (card == null)
                {
                    return null;
                }
                listCards.Add(card);
            }
            return new PocketCardsHoldem(listCards);
        }

        private void InitCards(Card cardHighRank1, Card cardHighRank2)
        {
            // On equal ranks the first argument becomes HighCard, so for a pair the exact text
            // keeps the order the cards were given in.
            if (cardHighRank1.Rank >= cardHighRank2.Rank)
            {
                this.HighCard = cardHighRank1;
                this.LowCard = cardHighRank2;
            }
            else
            {
                this.HighCard = cardHighRank2;
                this.LowCard = cardHighRank1;
            }

            AbbreviationAhJs = HighCard.Abbreviation + LowCard.Abbreviation;

            // Pairs are tested before suits, so a pair never gets an "s" or "o" suffix.
            if (HighCard.Rank == LowCard.Rank)
            {
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation;
            }
            else if (HighCard.Suit == LowCard.Suit)
            {
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "s";
            }
            else
            {
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "o";
            }

            Cards = new List<Card>(){HighCard, LowCard};
        }

        /// <summary>
        /// Equal suits
        /// </summary>
        public bool IsSuit()
        {
            return HighCard.Suit == LowCard.Suit;
        }

        /// <summary>
        /// Equal rank pair
        /// </summary>
        public bool IsPair()
        {
            return HighCard.Rank == LowCard.Rank;
        }

        public int GetPreflopCellNmb()
        {
            if (IsPair())
            {
                // Rank 14 maps to row 0 and rank 2 to row 12, so pairs lie on the diagonal, from
                // cell 0 to 13*12+12 = 168.
                int rowPair = 14 - HighCard.Rank;
                return 13 * rowPair + rowPair;
            }
            else if (IsSuit())
            {
                // Suited hands use the high rank as the row and the low rank as the column, which
                // places them above the diagonal; ranks 14 and 13 give 13*0+1 = 1.
                return (13 * (14 - HighCard.Rank)) + (14 - LowCard.Rank);
            }
            else
            {
                // Offsuit hands swap row and column, which places them below the diagonal; ranks
                // 14 and 13 give 13*1+0 = 13.
                return (13 * (14 - LowCard.Rank)) + (14 - HighCard.Rank);
            }
        }
        public bool Equals(string other)
        {
            // The reversed concatenation lets "QdAh" match a hand stored as "AhQd".
            return AbbreviationAhJs.Equals(other) || (LowCard.Abbreviation + HighCard.Abbreviation).Equals(other);
        }
        public override string ToString()
        {
            return AbbreviationAhJs;
        }
    }
}
