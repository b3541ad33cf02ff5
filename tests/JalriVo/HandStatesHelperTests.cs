/*
 * Tests how the blind seats are found from the occupied seats and the dealer seat. The lists are
 * unsorted on purpose and the answers wrap past the highest seat: with seats {6, 3, 1, 4} and
 * dealer 6, going round gives 1 as small blind and then 3 as big blind.
 */
using System.Collections.Generic;
using JalriVo.LiveActions;
using Xunit;

namespace CalsaLia.Tests.JalriVo
{
    public class HandStatesHelperTests
    {
        [Fact]
        public void BlindsAreTheNextTwoSeatsAfterTheDealerGoingRound()
        {
            Assert.Equal(1, HandStatesHelper.FindSBSeatNmb(new List<int> { 6, 3, 1, 4 }, 6));
            Assert.Equal(3, HandStatesHelper.FindBBSeatNmb(new List<int> { 6, 3, 1, 4 }, 6));
            Assert.Equal(4, HandStatesHelper.FindSBSeatNmb(new List<int> { 1, 3, 4, 6 }, 3));
            Assert.Equal(6, HandStatesHelper.FindBBSeatNmb(new List<int> { 1, 3, 4, 6 }, 3));
        }

        [Fact]
        public void HeadsUpTheDealerPostsTheSmallBlind()
        {
            // With only two seats, the dealer (7) posts the small blind and the other seat (2) the
            // big blind.
            Assert.Equal(7, HandStatesHelper.FindSBSeatNmb(new List<int> { 2, 7 }, 7));
            Assert.Equal(2, HandStatesHelper.FindBBSeatNmb(new List<int> { 2, 7 }, 7));
        }
    }
}
