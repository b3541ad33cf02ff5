/*
 * Represents a playing card by rank and suit, and parses it from two-character text such as "Ah".
 * The parse methods hand valid input to the constructors in the other part of this partial class,
 * while Suitless and UnfilledCard build partly filled cards directly. Cards are ordered by rank
 * and then by suit rank. Equality and hashing use rank and suit only.
 */
using Common;
using System;

namespace ZenreVex.Poker
{
    public partial class Card : IEquatable<Card>, IComparable<Card>
    {
        public int Rank { get; private set; }
        public Suits Suit { get; private set; }
        public ulong Mask { get; private set; }
        /// <summary>
        /// Eg. // Ah // Ks // Qd // Jc // Td // 9c // 8h // 7d // 6c // 5s // 4d // 3c // 2s
        /// </summary>
        public string Abbreviation { get; private set; }
        /// <summary>
        /// Eg. A // K // Q // J // T // 9 // 8 // 7 // 6 // 5 // 4 // 3 // 2
        /// </summary>
        public string RankAbbreviation { get; private set; }
        
        private Card()
        {
        }

        public static Card Suitless(int rank)
        {
            // Appending "blind" makes the abbreviation longer than three characters, which is what
            // IsBlind tests; rank 5 gives "5blind".
            return new Card { Rank = rank, Abbreviation = rank + "blind" };
        }

        public static Card UnfilledCard(int rank, Suits suit)
        {
            return new Card
            {
                Rank = rank,
                Suit = suit,
                Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit)
            };
        }

        public bool IsBlind()
        {
            // Parsed abbreviations have two characters, while a Suitless one such as "5blind" has
            // at least six.
            return Abbreviation.Length > 3;
        }

        public static Card TryParse(string str)
        {
            if (str.Length == 2 && str[0].IsCardRank() && str[1].IsCardSuit())
            {
                return new Card(str);
            }

            return null;
        }

        public override String ToString()
        {
            return Abbreviation;
        }

        public static bool TryParse(char firstChar, char secondChar, out Card card)
        {
            int rank = firstChar.ToCardRank();
            
            // A rank of zero is treated as an unrecognised rank character.
            if (rank == 0)
            {
                card = null;
                return false;
            }
            
            var optionalSuits = secondChar.ToCardSuitOrNull();
            if (!optionalSuits.HasValue)
            {
                card = null;
                return false;
            }

            card = new Card(rank, optionalSuits.Value, firstChar, secondChar);
            return true;
        }

        public static bool TryParse(string str, out Card card)
        {
            // Matching against these fixed lists is case-sensitive, so "ah" or "AH" fails and card
            // is set to null.
            const string ranks = "AKQJT98765432";
            const string suits = "shdc";

            if (str.Length == 2)
            {
                if (ranks.Contains(str[0].ToString()) && suits.Contains(str[1].ToString()))
                {
                    card = new Card(str);
                    return true;
                }
            }

            card = null;
            return false;
        }

        public int CompareTo(Card other)
        {
            if (ReferenceEquals(this, other)) return 0;
            // A null card sorts before every card.
            if (other is null) return 1;

            var c = Rank;
            var rankCmp = c.CompareTo(other.Rank);
            if (rankCmp != 0)
            {
                return rankCmp;
            }
            
            // Cards of equal rank are ordered by the suit's ToRank value.
            c = Suit.ToRank();
            return c.CompareTo(other.Suit.ToRank());
        }

        public bool Equals(Card other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            
            // Mask and Abbreviation are ignored, so an UnfilledCard card equals a parsed card of
            // the same rank and suit.
            if (Rank != other.Rank) return false;
            return Suit == other.Suit;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check stops an instance of a derived type from being equal to a Card.
            if (obj.GetType() != GetType()) return false;
            return Equals((Card)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // This uses the same two fields as Equals, so equal cards hash alike. Because of
                // unchecked, the multiply wraps instead of throwing in a checked build; rank 14
                // gives 5558 before the XOR.
                return (Rank * 397) ^ (int)Suit;
            }
        }
    }
}
