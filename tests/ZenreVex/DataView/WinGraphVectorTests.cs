/*
 * Checks the vector arithmetic and scale bounds behind the win graph: a later total minus an
 * earlier one gives the stretch between them, and the bounds come only from the lines the options
 * show.
 */
using System;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The win graph works on running totals: the change over a stretch is one total minus another,
    // and the graph's scale takes the highest and lowest of the lines shown.
    public class WinGraphVectorTests
    {
        [Fact]
        public void DifferenceScalesHandsByTheShareOfThePeriod()
        {
            var total = new WinGraphVector { Period = TimeSpan.FromDays(10), HandsCount = 100, AmountWon = 50 };
            var before = new WinGraphVector { Period = TimeSpan.FromDays(4), HandsCount = 30, AmountWon = 20 };

            // Period and amount subtract plainly (10 − 4 = 6 days, 50 − 20 = 30), but the test
            // expects 60 hands: 100 scaled by 6 of 10 days, not 100 − 30 = 70.
            WinGraphVector change = total - before;

            Assert.Equal(TimeSpan.FromDays(6), change.Period);
            Assert.Equal(60, change.HandsCount);
            Assert.Equal(30, change.AmountWon);
        }

        [Fact]
        public void DifferenceWithANegativePeriodThrows()
        {
            var shorter = new WinGraphVector { Period = TimeSpan.FromDays(1), HandsCount = 5 };
            var longer = new WinGraphVector { Period = TimeSpan.FromDays(2), HandsCount = 5 };

            // One day minus two leaves a period of minus one day, which must throw rather than
            // yield a vector.
            Assert.Throws<InvalidOperationException>(() => shorter - longer);
        }

        [Fact]
        public void HiddenLinesTakeNoPartInTheScale()
        {
            var vector = new WinGraphVector { AmountWonInBB = 5, AmountWonAtSDInBB = 40, AmountWonWithoutSDInBB = -30, AllinEVInBB = 12 };
            var options = new WinGraphOptions { AmountUnits = AmountUnits.BigBlind, IsNetWonShown = true, IsAllinEvShown = true };

            // Only net won (5) and all-in EV (12) are shown in big blinds, so the hidden 40 and
            // −30 don't widen the bounds: max 12, min 5.
            Assert.Equal(12, vector.MaxAmount(options));
            Assert.Equal(5, vector.MinAmount(options));
        }
    }
}
