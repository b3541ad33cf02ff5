/*
 * Checks how action stamps map to preflop and postflop action rows, how rows compare by prefix,
 * and that every row value fits the bits the hand report packs it into.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    public class ActionRowsTests
    {
        [Fact]
        public void StampsMapToTheRowOfTheirFirstThreeActions()
        {
            // Only the first three letters count: "RCRF" gives RCR, a shorter stamp maps to what
            // it holds, and a blank stamp gives None.
            Assert.Equal(PreflopActionRows.RCR, ActionRowsHelper.ToPreflopActionRow("RCRF"));
            Assert.Equal(PreflopActionRows.X, ActionRowsHelper.ToPreflopActionRow("XF"));
            Assert.Equal(PreflopActionRows.None, ActionRowsHelper.ToPreflopActionRow(" "));
            Assert.Equal(PostflopActionRows.XRC, ActionRowsHelper.ToPostflopActionRow("XRCF"));
            // "XB" matches no postflop row, so it throws instead of falling back to None.
            Assert.Throws<InvalidOperationException>(() => ActionRowsHelper.ToPostflopActionRow("XB"));
            // StartsWith compares the rows' letters, so BRC starts with BR but not with BC.
            Assert.True(PostflopActionRows.BRC.StartsWith(PostflopActionRows.BR));
            Assert.False(PostflopActionRows.BRC.StartsWith(PostflopActionRows.BC));
        }

        // ReportHandData keeps the preflop row in five bits and the postflop row in six.
        [Fact]
        public void RowsFitTheirStoredBits()
        {
            // The largest value must stay below 32 for preflop and below 64 for postflop, or
            // packing would spill into the next field.
            Assert.True(Enum.GetValues(typeof(PreflopActionRows)).Cast<int>().Max() < 1 << 5);
            Assert.True(Enum.GetValues(typeof(PostflopActionRows)).Cast<int>().Max() < 1 << 6);
            // None is zero, so an empty packed field reads back as None.
            Assert.Equal(0, (int)PreflopActionRows.None);
            Assert.Equal(0, (int)PostflopActionRows.None);
        }
    }
}
