/*
 * Tests the comparer that orders seats clockwise from a starting seat, and the play-order helper
 * that returns nicknames in turn. Seats builds seat states whose nickname is "P" plus the seat
 * number, so expected orders can be read straight off the names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo;
using Xunit;

namespace CalsaLia.Tests.JalriVo
{
    public class DynamicSeatSorterByDistanceTests
    {
        private static List<LiveDynamicSeatState> Seats(params int[] seatNmbs)
        {
            return seatNmbs.Select(x => new LiveDynamicSeatState { SeatNmb = x, Nickname = "P" + x }).ToList();
        }

        [Fact]
        public void SeatsFollowTheStartingSeatClockwiseWithItLast()
        {
            var seats = Seats(1, 2, 3, 4, 5, 6);

            // From seat 3 at a 6-seat table, the seats after 3 come first (4, 5, 6), then the
            // order wraps to 1 and 2, and seat 3 itself sorts last.
            seats.Sort(new DynamicSeatSorterByDistance(3, 6));

            Assert.Equal(new[] { 4, 5, 6, 1, 2, 3 }, seats.Select(x => x.SeatNmb));
        }

        [Fact]
        public void NullSeatsAreRefused()
        {
            var sorter = new DynamicSeatSorterByDistance(3, 6);

            // A null on either side throws rather than being sorted to one end.
            Assert.Throws<ArgumentNullException>(() => sorter.Compare(null, Seats(1)[0]));
            Assert.Throws<ArgumentNullException>(() => sorter.Compare(Seats(1)[0], null));
        }

        [Fact]
        public void PlayOrderStartsAfterTheBigBlindPreflopAndAfterTheDealerLater()
        {
            // With seats 1, 2, 4, 5 and no straddle, preflop order starts at seat 5, the first
            // seat after 4. With the straddle flag and seat 5 it starts after 5, at seat 1. On the
            // flop with 2 as the first argument it starts at seat 4, the next occupied seat after
            // 2.
            var preflop = LiveDynamicHandState.NextPlayersToAct(null, Seats(1, 2, 4, 5), Street.Preflop, 1, 4, 6, false, 0);
            var straddled = LiveDynamicHandState.NextPlayersToAct(null, Seats(1, 2, 4, 5), Street.Preflop, 1, 4, 6, true, 5);
            var flopAfterSeat2 = LiveDynamicHandState.NextPlayersToAct(2, Seats(1, 2, 4, 5), Street.Flop, 1, 4, 6, false, 0);

            Assert.Equal(new[] { "P5", "P1", "P2", "P4" }, preflop);
            Assert.Equal(new[] { "P1", "P2", "P4", "P5" }, straddled);
            Assert.Equal(new[] { "P4", "P5", "P1", "P2" }, flopAfterSeat2);
        }
    }
}
