/*
 * Holds the board of a live hand and hands out its cards by street, reading the
 * two-character-per-card board string.
 */
using System;
using System.Collections.Generic;
using JalriVo;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    public class BoardStateLive
    {
        public Board Board;

        /// <summary>
        /// A board exists only after HandleDeal has run.
        /// </summary>
        public bool IsEmpty => this.Board == null;

        public void HandleDeal(DealLive dealLive)
        {
            this.Board = new Board(dealLive.Board);
        }

        /// <summary>
        /// The street's integer value is taken as the number of board cards, and each card is two
        /// characters of BoardStr. For example, a street of value 4 takes the first 8 characters.
        /// Preflop throws, and so does any call made before HandleDeal.
        /// </summary>
        public List<Card> GetBoardCards(Streets street)
        {
            if (street == Streets.Preflop)
            {
                throw new InvalidOperationException("No board cards on preflop");
            }

            return this.Board.BoardStr.Substring(0, ((int) street) * 2).GetCards();
        }

        /// <summary>
        /// The flop returns all of its board cards. A later street returns only its own card, at
        /// index street value minus 1.
        /// </summary>
        public List<Card> GetStreetCards(Streets street)
        {
            if (street == Streets.Preflop)
            {
                throw new InvalidOperationException("No board cards on preflop");
            }
            if (street == Streets.Flop)
            {
                return this.GetBoardCards(street);
            }

            return new List<Card>() { this.Board.Cards[(int)street - 1] };
        }

        /// <summary>
        /// Two states match when both are empty, or both hold identical board strings; otherwise
        /// the exception message includes both boards through ToString.
        /// </summary>
        public void CompareOrThrow(BoardStateLive other)
        {
            var otherBoardStr = other.Board?.BoardStr;
            if ((other.IsEmpty != this.IsEmpty
                || !other.IsEmpty && otherBoardStr != this.Board.BoardStr))
            {
                throw new InvalidHandLiveDataException(
                    $"Boards comparison failed: {this} vs. {other}");
            }
        }

        public override string ToString()
        {
            if (!this.IsEmpty)
            {
                return this.Board.BoardStr;
            }

            return "";
        }
    }
}
