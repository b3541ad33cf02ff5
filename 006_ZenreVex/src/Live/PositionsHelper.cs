/*
 * Gives each seated player a poker position from the dealer seat, the player count, the straddle
 * flag and the table size. Seat numbers wrap within 1 to tableSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public static class PositionsHelper
    {
        public static void FillPositions<T>(this IList<T> seats, int dealerSeatNmb, bool hasStraddle, int tableSize)
            where T : IDefinePosition
        {
            if (dealerSeatNmb < 0)
                throw new ArgumentOutOfRangeException("dealerSeatNmb");
            if (hasStraddle && seats.Count == 2)
                throw new ArgumentException("Two players can't be in a hand with straddle");

            // BTN (or SB in heads-up)
            IDefinePosition btnPlayer = seats.FindSeat(dealerSeatNmb);
            // Heads-up, the dealer posts the small blind and the other player is the big blind.
            if (seats.Count == 2) // heads-up
            {
                btnPlayer.Position = Positions.SB;
                var dealer = seats.First(x => x.SeatNmb != dealerSeatNmb);
                dealer.Position = Positions.BB;
                return;
            }

            btnPlayer.Position = Positions.BTN;

            // positins other than BTN and BB
            // assuming seats in a vector of a table size
            // iterating clockwise starting from the one after BTN
            var currentPosition = Positions.SB;
            // Walks clockwise from the dealer and wraps past tableSize. For example, with
            // tableSize 6 and the dealer in seat 5, the walk visits seats 6, 1, 2, 3 and 4. Only
            // occupied seats take the next position, starting with SB.
            for (var iOffsetFromDealer = 1; iOffsetFromDealer < tableSize; iOffsetFromDealer++)
            {
                var playerSeat = dealerSeatNmb + iOffsetFromDealer;
                if (playerSeat > tableSize)
                    playerSeat -= tableSize;

                var player = seats.FindSeat(playerSeat);
                if (player != null)
                {
                    player.Position = currentPosition;
                    // The next position depends on how many players are seated and whether there
                    // is a straddle.
                    currentPosition = currentPosition.GetNextPositionToTheLeft(seats.Count, hasStraddle);
                }
            }
        }

        public static IDefinePosition FindSeat<T>(this IList<T> seats, int seatNmb) where T : IDefinePosition
        {
            // Returns null (default) when no player sits in that seat.
            return seats.FirstOrDefault(x => x.SeatNmb == seatNmb);
        }
    }
}
