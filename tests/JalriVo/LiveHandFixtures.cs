/*
 * Builds the shared test hand: a four-seat start record with the dealer flag on seat 1 and blind
 * posts on seats 2 and 4, plus single actions. Every call returns new objects, so tests can change
 * them without affecting each other.
 */
using System;
using System.Collections.Generic;
using JalriVo;

namespace CalsaLia.Tests.JalriVo
{
    /// <summary>
    /// A made-up 6-max hand: seats 1 (dealer), 2 (small blind), 4 (big blind), 5.
    /// </summary>
    internal static class LiveHandFixtures
    {
        public static StartHandLive StartHand()
        {
            // Blinds of 1 and 2. LiveHandActionsTests raises SBAmount to 2 to make the start fail
            // its check, and after cloning it expects "Ann" on the first seat.
            return new StartHandLive
            {
                RoomId = 7,
                GameNumber = 1001,
                TableName = "T1",
                TableSize = 6,
                SBAmount = 1,
                BBAmount = 2,
                Date = new DateTime(2026, 1, 2, 3, 4, 5),
                Seats = new List<PlayerSeatInfoLive>
                {
                    new PlayerSeatInfoLive { SeatNmb = 1, Nickname = "Ann", Stacksize = 100, IsDealer = true },
                    new PlayerSeatInfoLive { SeatNmb = 2, Nickname = "Bob", Stacksize = 100, PostedSmallBlind = true },
                    new PlayerSeatInfoLive { SeatNmb = 4, Nickname = "Cid", Stacksize = 100, PostedBigBlind = true },
                    new PlayerSeatInfoLive { SeatNmb = 5, Nickname = "Dan", Stacksize = 100 }
                }
            };
        }

        public static ActionLive Act(int seatNmb, ActionType type, double? amount = null)
        {
            // A raise copies its amount into RaiseAmountDifference, which Verify requires for
            // raises; every other type leaves that field null.
            return new ActionLive
            {
                SeatNmb = seatNmb,
                Type = type,
                Amount = amount,
                IsAllin = false,
                RaiseAmountDifference = type == ActionType.Raise ? amount : null
            };
        }
    }
}
