using System;
using System.Linq;
using Xunit;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    // A filter cell matches a hand when their masks share a bit (HandStrengthAnalyzer), so every
    // board-texture and hand-value flag must be its own bit.
    public class MaskFlagsTests
    {
        [Theory]
        [InlineData(typeof(FlopBoard))]
        [InlineData(typeof(TurnBoard))]
        [InlineData(typeof(RiverBoard))]
        [InlineData(typeof(HandValues))]
        public void EveryFlagIsADistinctSingleBit(Type mask)
        {
            var values = Enum.GetValues(mask).Cast<object>().Select(Convert.ToUInt64).ToList();

            Assert.All(values, v => Assert.True(v != 0 && (v & (v - 1)) == 0));
            Assert.Equal(values.Count, values.Distinct().Count());
        }
    }
}
