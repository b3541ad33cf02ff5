/*
 * Checks how a hand's flop masks are matched against one hand strength cell, or against an
 * expression over named cells. A cell hits when its mask shares a bit with the hand's. A miss
 * counts as an opportunity only when the hand has a flop value.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Evaluators
{
    /// <summary>
    /// How a hand's masks are matched against the cells of a hand strength filter.
    /// </summary>
    public class HandStrengthAnalyzerTests
    {
        /// <summary>
        /// The board mask defaults to 0, so most cases test the hand value alone.
        /// </summary>
        private static HandHsMask Mask(HandValues flop, FlopBoard flopBoard = 0) =>
            new HandHsMask { FlopHandValueMask = flop, FlopBoardMask = flopBoard };

        [Fact]
        public void CellHitsOnASharedBitAndZeroMasksAreUnchecked()
        {
            var cell = new HandStrengthCardCell { FlopHandValueMask = HandValues.TwoPair | HandValues.Set };

            // Set is one of the cell's two bits; Air is neither.
            Assert.True(HandStrengthAnalyzer.HitCase(cell, Mask(HandValues.Set)));
            Assert.False(HandStrengthAnalyzer.HitCase(cell, Mask(HandValues.Air)));
            // A cell with no mask set hits any hand.
            Assert.True(HandStrengthAnalyzer.HitCase(new HandStrengthCardCell(), Mask(HandValues.Air)));

            var boardCell = new HandStrengthCardCell { FlopBoardMask = (FlopBoard)2 };
            Assert.False(HandStrengthAnalyzer.HitCase(boardCell, Mask(HandValues.Air, (FlopBoard)1)));
            // Board mask 1 shares no bit with 2, while 3 contains it.
            Assert.True(HandStrengthAnalyzer.HitCase(boardCell, Mask(HandValues.Air, (FlopBoard)3)));
        }

        [Fact]
        public void MissedCellIsAnOpportunityOnlyWhenTheHandSawTheFlop()
        {
            var cell = new HandStrengthCardCell { FlopHandValueMask = HandValues.TwoPair };

            // Air is a flop value, so a missed cell is still an opportunity.
            CaseOpp sawFlop = HandStrengthAnalyzer.Compare(cell, Mask(HandValues.Air));
            Assert.False(sawFlop.Case);
            Assert.True(sawFlop.Opp);

            // A zero hand mask means the hand saw no flop: neither a case nor an opportunity.
            CaseOpp noFlop = HandStrengthAnalyzer.Compare(cell, Mask(0));
            Assert.False(noFlop.Case);
            Assert.False(noFlop.Opp);
        }

        [Fact]
        public void ExpressionOfCellsIsEvaluatedAndAnEmptyOneAlwaysHits()
        {
            // The expression names cells by their dictionary keys; the property is spelled
            // "Exression" as given.
            var proxy = new HandStrengthProxy
            {
                Exression = "c1 and c2",
                Cells = new Dictionary<string, HandStrengthCardCell>
                {
                    { "c1", new HandStrengthCardCell { FlopHandValueMask = HandValues.Set } },
                    { "c2", new HandStrengthCardCell { FlopHandValueMask = HandValues.Set | HandValues.Trips } }
                }
            };

            Assert.True(HandStrengthAnalyzer.HitCase(proxy, Mask(HandValues.Set)));
            // Trips satisfies c2 but not c1, so "and" fails; with "or" below it hits.
            Assert.False(HandStrengthAnalyzer.HitCase(proxy, Mask(HandValues.Trips)));

            proxy.Exression = "c1 or c2";
            Assert.True(HandStrengthAnalyzer.HitCase(proxy, Mask(HandValues.Trips)));

            // An empty expression hits even a hand with no flop value.
            Assert.True(HandStrengthAnalyzer.HitCase(new HandStrengthProxy { Exression = "" }, Mask(0)));
        }
    }
}
