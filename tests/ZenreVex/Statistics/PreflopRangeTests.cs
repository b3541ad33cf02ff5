/*
 * Checks the hold'em preflop range types: the solver export of weighted cells as tagged card
 * combinations, and how a range of cell numbers answers IsAllPairs and equality.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.DataView.Services;
using ZenreVex.Poker.Entities;

namespace CalsaLia.Tests.ZenreVex.Statistics
{
    public class PreflopRangeTests
    {
        [Fact]
        public void SolverExportListsEveryCombinationOfACell()
        {
            var cells = new[]
            {
                new WeightedPreflopCell { Cell = new PreflopRangeCellHoldem(1), Weight = 0.5 },
                new WeightedPreflopCell { Cell = new PreflopRangeCellHoldem(0), Weight = 1 }
            };

            var text = new CrevSolverExporter().Export(cells).ToString();

            // Weight 0.5 becomes the [50] tag; the suited AKs cell yields 4 combinations and the
            // pair AA 6, written in input order.
            Assert.Equal("[50]AsKs, AcKc, AhKh, AdKd[/50], [100]AsAc, AsAh, AsAd, AcAh, AcAd, AhAd[/100]", text);
            Assert.Equal(12, new PreflopRangeCellHoldem(13).PossibleHands.Count);
            Assert.Equal("AKo", new PreflopRangeCellHoldem(13).ToString());
        }

        [Fact]
        public void AllPairsAndEqualityFollowTheCells()
        {
            // Multiples of 14 walk the diagonal of a 13-wide grid, which this test expects to be
            // every pair; 0 to 12 is one row.
            var pairs = new PreflopRangeHoldem { PreflopHandNumbers = Enumerable.Range(0, 13).Select(i => (byte)(i * 14)).ToList() };
            var notPairs = new PreflopRangeHoldem { PreflopHandNumbers = Enumerable.Range(0, 13).Select(i => (byte)i).ToList() };

            Assert.True(pairs.IsAllPairs);
            Assert.False(notPairs.IsAllPairs);
            Assert.False(pairs.Equals(notPairs));
            // Equality ignores order: the reversed list still matches.
            Assert.True(pairs.Equals(new PreflopRangeHoldem { PreflopHandNumbers = new List<byte>(pairs.PreflopHandNumbers.AsEnumerable().Reverse()) }));
            Assert.True(new PreflopRangeHoldem(pairs.Range).IsAllPairs);
        }
    }
}
