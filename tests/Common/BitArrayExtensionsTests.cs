/*
 * Checks that a bool array converted to a BitArray and back keeps its order, and that Contains
 * finds a value but is false on an empty array.
 */
using System.Collections;
using Common;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class BitArrayExtensionsTests
    {
        [Fact]
        public void BoolArrayRoundTripsThroughBitArray()
        {
            var bits = new[] { true, false, true }.ToBitArray();

            Assert.True(bits.Contains(false));
            Assert.Equal(new[] { true, false, true }, bits.ToBoolArray());
            Assert.False(new BitArray(0).Contains(true));
        }
    }
}
