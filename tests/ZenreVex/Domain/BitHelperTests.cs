/*
 * Checks BitHelper's packing of values into fixed-width bit fields of long and int values, the
 * packed fields of PreflopCellHandData, and the day-counting ushort dates.
 */
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    public class BitHelperTests
    {
        [Fact]
        public void PreflopCellHandDataReadsBackEveryPackedField()
        {
            var data = new PreflopCellHandData(cellNmb: 168, handId: 7, vsHero: true, datePlayed: 16383, isRaise: true,
                betSizinId: 40, actionProfit: 1.5, facedRaiseOrBet: true, heroId: 2);

            Assert.Equal(168, data.CellNmb);
            Assert.True(data.IsVsHero);
            Assert.Equal(16383, data.DatePlayed);
            Assert.True(data.StoresRaisedHand);
            Assert.Equal(40, data.BetSizingId);
            Assert.True(data.FacedRaiseOrBet);

            // Zero and false values check that these fields read back cleared, while bet sizing
            // still reads 31.
            var other = new PreflopCellHandData(0, 7, false, 0, false, 31, 0, false, 2);

            Assert.Equal(0, other.CellNmb);
            Assert.False(other.IsVsHero);
            Assert.False(other.StoresRaisedHand);
            Assert.Equal(31, other.BetSizingId);
            Assert.False(other.FacedRaiseOrBet);
        }

        [Fact]
        public void APackedDateCountsItsDaysAndRollsIntoTheNextYear()
        {
            // Day 40 is 2010-02-10, so 0 is 2010-01-01. Adding 330 days reaches day 370, which is
            // 2011-01-06 after 2010's 365 days.
            ushort date = ((ushort)0).IncrementDays(40);
            Assert.Equal(new System.DateTime(2010, 2, 10), date.ToDateTime());
            Assert.Equal(new System.DateTime(2011, 1, 6), date.IncrementDays(330).ToDateTime());
        }

        [Fact]
        public void SetBitsChangesOnlyItsField()
        {
            long data = -1;

            // Clears only the 21-bit field at offset 21. The fields at 0 and 42, and bit 63, stay
            // all ones.
            data = BitHelper.SetBits(data, 0, 21, 21);

            Assert.Equal(0, BitHelper.GetBits(data, 21, 21));
            Assert.Equal((1L << 21) - 1, BitHelper.GetBits(data, 21, 0));
            Assert.Equal((1L << 21) - 1, BitHelper.GetBits(data, 21, 42));
            Assert.True(BitHelper.GetBoolFromBits(data, 63));
        }

        [Fact]
        public void IncrementNeverCarriesIntoTheNeighbouringField()
        {
            long full = BitHelper.SetBits(0L, (1L << 21) - 1, 21, 0);

            // The full field plus 1 wraps to 0 without carrying into bit 21.
            long data = BitHelper.Increment(full, 21, 0, 1);

            Assert.Equal(0, BitHelper.GetBits(data, 21, 0));
            Assert.Equal(0, BitHelper.GetBits(data, 21, 21));
            // Two increments of 2 and 3 at offset 42 add up to 5.
            Assert.Equal(5, BitHelper.GetBits(BitHelper.Increment(BitHelper.Increment(0L, 21, 42, 2), 21, 42, 3), 21, 42));
        }

        [Fact]
        public void PushBitsPutsTheNewValueBelowTheOldOne()
        {
            // Pushing shifts the old value left by the width: 5 becomes 5<<1|1 = 11, then
            // 11<<8|200. So 200 sits in bits 0-7, 1 in bit 8, and 5 from bit 9.
            int packed = BitHelper.PushBits(BitHelper.PushBits(5, 1, 1), 200, 8);

            Assert.Equal(200, BitHelper.GetBits(packed, 8, 0));
            Assert.Equal(1, BitHelper.GetBits(packed, 1, 8));
            Assert.Equal(5, BitHelper.GetBits(packed, 5, 9));
        }

        [Fact]
        public void GetBitsCountCountsSetBits()
        {
            // 0b1011_0000 has three set bits.
            Assert.Equal(3, BitHelper.GetBitsCount(0b1011_0000, true));
            Assert.Equal(0, BitHelper.GetBitsCount(0, true));
        }
    }
}
