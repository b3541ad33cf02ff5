/*
 * Sorts a shuffled full ring plus the straddle with the preflop and postflop comparers and checks
 * each order. It also checks that every position is a single distinct bit and that Any holds them
 * all.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    // The Positions bits must rise in the order in which seats close the preflop action; the
    // comparers that order players at the table rest on that numbering.
    public class PositionsTests
    {
        /// <summary>
        /// Listed out of order so that each sort has real work to do.
        /// </summary>
        private static readonly Positions[] FullRing =
        {
            Positions.BB, Positions.CO, Positions.UTG1, Positions.SB, Positions.MP, Positions.BTN,
            Positions.UTG, Positions.MP2, Positions.UTG2, Positions.MP1
        };

        [Fact]
        public void PreflopOrderRunsFromUtgToTheBigBlindWithTheStraddleLast()
        {
            var seats = FullRing.Concat(new[] { Positions.Straddle }).ToList();

            seats.Sort(new PositionsPreflopComparer());

            Assert.Equal(new[]
            {
                Positions.UTG, Positions.UTG1, Positions.UTG2, Positions.MP, Positions.MP1, Positions.MP2,
                Positions.CO, Positions.BTN, Positions.SB, Positions.BB, Positions.Straddle
            }, seats.ToArray());
        }

        [Fact]
        public void PostflopOrderStartsWithTheBlindsAndEndsOnTheButton()
        {
            var seats = FullRing.Concat(new[] { Positions.Straddle }).ToList();

            // 11 is the number of players, the full ring plus the straddle.
            seats.Sort(new PositionsPostflopComparer(11));

            Assert.Equal(new[]
            {
                Positions.SB, Positions.BB, Positions.Straddle, Positions.UTG, Positions.UTG1, Positions.UTG2,
                Positions.MP, Positions.MP1, Positions.MP2, Positions.CO, Positions.BTN
            }, seats.ToArray());
        }

        [Fact]
        public void HeadsUpTheBigBlindActsFirstPostflop()
        {
            var seats = new List<Positions> { Positions.SB, Positions.BB };

            // With two players the comparer puts BB first postflop, the reverse of the full-ring
            // order.
            seats.Sort(new PositionsPostflopComparer(2));

            Assert.Equal(new[] { Positions.BB, Positions.SB }, seats.ToArray());
        }

        [Fact]
        public void EverySeatIsOneBitAndAnyHoldsThemAll()
        {
            var seats = FullRing.Concat(new[] { Positions.Straddle }).ToList();

            // One bit per position lets positions combine into sets with |, as Any does.
            Assert.All(seats, p => Assert.Equal(1, BitCount((int)p)));
            Assert.Equal(seats.Count, seats.Distinct().Count());
            // OR-ing every seat into None must give exactly Any, with no bit missing or extra.
            Assert.Equal(seats.Aggregate(Positions.None, (all, p) => all | p), Positions.Any);
        }

        private static int BitCount(int value)
        {
            int count = 0;
            // Each pass clears the lowest set bit, so the loop runs once per set bit: 6 (110)
            // becomes 4 (100), then 0, giving 2.
            for (; value != 0; value &= value - 1)
                count++;
            return count;
        }
    }
}
