/*
 * Checks how a Range describes itself when it has no upper end, and that intersection includes the
 * endpoints.
 */
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    public class RangeTests
    {
        [Fact]
        public void OpenEndedRangeIsDescribedFromItsLeftBound()
        {
            // An infinite right bound leaves only the left one in the text.
            Assert.Equal("BB ≥ 3", new Range(3, double.PositiveInfinity).GetDescription("BB"));
        }

        [Fact]
        public void RangesTouchingAtOneEndIntersect()
        {
            // The bounds are inclusive: sharing just the value 1 is enough, from either side,
            // while a 0.1 gap is not.
            Assert.True(new Range(0, 1).Intersect(new Range(1, 2)));
            Assert.True(new Range(1, 2).Intersect(new Range(0, 1)));
            Assert.False(new Range(0, 1).Intersect(new Range(1.1, 2)));
            Assert.False(new Range(1.1, 2).Intersect(new Range(0, 1)));
        }
    }
}
