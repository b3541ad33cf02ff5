/*
 * Checks ColorRangesHelper.GetColor, which returns the colour of the first range in list order
 * that holds a value.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // A stat value shown in a popup or table is coloured by the first colour range that holds it.
    public class StatColorTests
    {
        /// <summary>
        /// The two ranges overlap from 15 to 20, which lets the tests show list order deciding.
        /// </summary>
        private static readonly List<ColorRange> Ranges = new List<ColorRange>
        {
            new ColorRange { Color = "#red", Range = new Range(0, 20) },
            new ColorRange { Color = "#green", Range = new Range(15, 40) }
        };

        [Fact]
        public void TheFirstRangeHoldingTheValueGivesTheColour()
        {
            Assert.Equal("#green", ColorRangesHelper.GetColor(Ranges, 30));
            // 17 lies in both ranges and gets red because that range comes first.
            Assert.Equal("#red", ColorRangesHelper.GetColor(Ranges, 17));
        }

        [Fact]
        public void NoValueOrNoRangeGivesNoColour()
        {
            Assert.Null(ColorRangesHelper.GetColor(Ranges, null));
            // 41 is past both ranges, and null has no value to place.
            Assert.Null(ColorRangesHelper.GetColor(Ranges, 41));
        }

        [Fact]
        public void RangeEndsHoldValuesWithinRoundingTolerance()
        {
            // 40.000001 still counts as inside the upper end of 40, while 40.001 does not.
            Assert.Equal("#green", ColorRangesHelper.GetColor(Ranges, 40.000001));
            Assert.Null(ColorRangesHelper.GetColor(Ranges, 40.001));
        }
    }
}
