/*
 * Checks with xUnit facts what shared helpers from Common return: short IDs, tolerant double
 * comparison and rounding, numbers read from text, text cut at markers, and list and dictionary
 * helpers.
 */
using System.Collections.Generic;
using Common;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class HelpersTests
    {
        [Fact]
        public void ShortIdIsTheSmallestFreeOneFromOne()
        {
            Assert.Equal(1, IdHelper.GenerateUniqueShortId(new List<int>()));
            // With 1 and 2 taken the answer is 3, even though 4 is taken too; the order of the
            // input does not matter.
            Assert.Equal(3, IdHelper.GenerateUniqueShortId(new List<int> { 2, 1, 4 }));
        }

        [Fact]
        public void DoubleComparisonsAllowForTheirTolerance()
        {
            // Plain equality fails for 0.1 + 0.2 where IsAlmostEqual passes, and gaps of 0.001 and
            // 0.000001 fall on either side of the tolerance.
            Assert.NotEqual(0.3, 0.1 + 0.2);
            Assert.True((0.1 + 0.2).IsAlmostEqual(0.3));
            Assert.False(1.0.IsAlmostEqual(1.001));
            Assert.False(5.0.IsLess(5.000001));
            Assert.True(5.0.IsLess(5.1));
            Assert.True(5.000001.IsLessOrEqual(5.0));
            Assert.Equal(3.0, 2.5000001.Rounded());
            Assert.Equal(2.46, 2.456.Rounded(2));
        }

        [Fact]
        public void NumbersAreReadFromText()
        {
            Assert.Equal(new[] { 1, 12, 1 }, "1 12 1".GetOnlyNumeric());
            // The comma is a decimal point in €1,5 but a thousands separator in $1,000, and v1.2.3
            // is read only up to its second dot.
            Assert.Equal(1.5, "SNG €1,5".ParseDouble());
            Assert.Equal(1000, "$1,000".ParseDouble());
            Assert.Equal(1.2, "v1.2.3".ParseDouble());
        }

        [Fact]
        public void TextIsCutAndBracketedAtItsMarkers()
        {
            Assert.Equal("((a)+(b))", "(a)+(b)".InScopes());
            Assert.Equal("(a+(b))", "(a+(b))".InScopes());
            Assert.Equal(new[] { "a", "", "b" }, "a\r\n\r\nb".GetStrokes());
            // A closing marker that comes before the opening one gives null.
            Assert.Null("a]b[c".BetweenFirstAndLast("[", "]"));
            Assert.Equal("b", "[b]".BetweenFirstAndLast("[", "]"));
            Assert.Equal("abc", "abc".ReplaceFirst("x", "y"));
            Assert.Equal("header", "header".FromFirstToEnd("\r\n"));
            Assert.Equal("x", "x y".GetNextWord("##"));
            Assert.Equal("abc", "abc".CutOverflow(3));
        }

        [Fact]
        public void ListRulesKeepOrderAndCountDuplicates()
        {
            var list = new List<string> { "ccc", "a", "bb" };
            // SortBy sorts in place and returns the same list.
            Assert.Same(list, list.SortBy(x => x.Length));
            Assert.Equal(new[] { "a", "bb", "ccc" }, list);

            Assert.Equal("x1", new[] { "x1", "y", "x2" }.WithMaxValue(x => x.Length));
            Assert.True(new[] { 1, 2, 2 }.ContainstSameElementsRegardlessOrder(new[] { 2, 1, 2 }));
            // Duplicates count: two 2s do not match two 1s.
            Assert.False(new[] { 1, 2, 2 }.ContainstSameElementsRegardlessOrder(new[] { 1, 1, 2 }));

            var byKey = new Dictionary<int, List<string>>();
            byKey.AddOrAddToList(1, "a");
            byKey.AddOrAddToList(1, "b");
            Assert.Equal(new[] { "a", "b" }, byKey[1]);
        }
    }
}
