/*
 * Checks how FillPositions assigns positions around a table from the dealer's seat, with and
 * without a straddle, and heads-up. It also checks short labels, the in-position test, and how
 * sets of positions print. The local Seat class is the least a seat needs to take a position.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Live;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    public class PositionExtensionsTests
    {
        private class Seat : IDefinePosition
        {
            public Positions Position { get; set; }
            public int SeatNmb { get; set; }
        }

        [Fact]
        public void SixMaxTableGetsItsPositionsClockwiseFromTheButton()
        {
            var seats = Enumerable.Range(1, 6).Select(n => new Seat { SeatNmb = n }).ToList();

            // Seat 3 is the button, and positions go on by seat number: 4 SB, 5 BB, 6 MP1, then
            // round to 1 MP2 and 2 CO.
            seats.FillPositions(dealerSeatNmb: 3, hasStraddle: false, tableSize: 6);

            Assert.Equal(new[] { Positions.MP2, Positions.CO, Positions.BTN, Positions.SB, Positions.BB, Positions.MP1 },
                seats.Select(x => x.Position).ToArray());
            // On six-max, MP2 is labelled "MP" and MP1 "UTG".
            Assert.Equal("MP", Positions.MP2.ToPosAbbr(6));
            Assert.Equal("UTG", Positions.MP1.ToPosAbbr(6));
        }

        // The straddle takes the seat after the big blind; the seats after it go on from MP2.
        [Fact]
        public void SixMaxTableWithAStraddleKeepsTheCutoff()
        {
            var seats = Enumerable.Range(1, 6).Select(n => new Seat { SeatNmb = n }).ToList();

            // Dealer on seat 3 again, so the straddle lands on seat 6, where MP1 sat without one.
            seats.FillPositions(dealerSeatNmb: 3, hasStraddle: true, tableSize: 6);

            Assert.Equal(new[] { Positions.MP2, Positions.CO, Positions.BTN, Positions.SB, Positions.BB, Positions.Straddle },
                seats.Select(x => x.Position).ToArray());
        }

        [Fact]
        public void HeadsUpTheDealerIsTheSmallBlind()
        {
            var seats = new List<Seat> { new Seat { SeatNmb = 2 }, new Seat { SeatNmb = 5 } };

            // Only two seats are listed, although the table size is 6; the dealer on seat 5
            // becomes the small blind.
            seats.FillPositions(dealerSeatNmb: 5, hasStraddle: false, tableSize: 6);

            Assert.Equal(Positions.BB, seats[0].Position);
            Assert.Equal(Positions.SB, seats[1].Position);
        }

        [Fact]
        public void InPositionFollowsThePostflopOrder()
        {
            Assert.True(Positions.BTN.IsInPosition(Positions.CO, 6, false));
            Assert.False(Positions.CO.IsInPosition(Positions.BTN, 6, false));
            // SB acts before BTN postflop, so it is out of position against it, while BB acts
            // after SB.
            Assert.False(Positions.SB.IsInPosition(Positions.BTN, 6, false));
            Assert.True(Positions.BB.IsInPosition(Positions.SB, 6, false));
            // With two players SB is the dealer and acts last postflop, so it is in position
            // against BB.
            Assert.True(Positions.SB.IsInPosition(Positions.BB, 2, false));
        }

        [Fact]
        public void SetsOfPositionsPrintAsRuns()
        {
            // A run of three prints as its two ends with a dash, while the two neighbours CO and
            // BTN print as a comma list.
            Assert.Equal("UTG-UTG2", (Positions.UTG | Positions.UTG1 | Positions.UTG2).ToStringRepresentation());
            Assert.Equal("CO,BTN", (Positions.CO | Positions.BTN).ToStringRepresentation());
            Assert.Equal("SB", Positions.SB.ToStringRepresentation());
            // An empty set gives null, not an empty string.
            Assert.Null(Positions.None.ToStringRepresentation());
        }
    }
}
