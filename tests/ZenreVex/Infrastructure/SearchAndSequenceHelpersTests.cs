/*
 * Each check is a plain call on in-memory data: title matching with a cap, an index search over a
 * lazy sequence, and one Changed notification from a range edit.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.Common;

namespace CalsaLia.Tests.ZenreVex.Infrastructure
{
    // The players list's search, the replayer's position of an action in a sequence, and the
    // export dialog's notice of an edited weight range.
    public class SearchAndSequenceHelpersTests
    {
        [Fact]
        public void SearchFindsTheTitlesContainingTheTextIgnoringCaseUpToTheLimit()
        {
            // The null title is skipped rather than breaking the match, and the mixed-case titles
            // all match the lowercase query.
            var titles = new[] { "Hero (PS)", "villain", null, "HERO2", "hero3" };

            Assert.Equal(new[] { "Hero (PS)", "HERO2", "hero3" }, SearchHelper.SearchByContain("hero", titles, x => x, int.MaxValue));
            // The limit keeps the first matches in input order, so "hero3" is the one dropped.
            Assert.Equal(new[] { "Hero (PS)", "HERO2" }, SearchHelper.SearchByContain("hero", titles, x => x, 2));
        }

        [Fact]
        public void IndexOfGivesTheFirstEqualItemOrMinusOne()
        {
            // Select yields a lazy sequence rather than an array, so only the sequence IndexOf
            // applies. The repeated "call" shows that the first match, index 1, wins over index 3.
            IEnumerable<string> actions = new[] { "bet", "call", "raise", "call" }.Select(x => x);

            Assert.Equal(1, actions.IndexOf("call"));
            Assert.Equal(-1, actions.IndexOf("fold"));
        }

        [Fact]
        public void EditingARangeTellsItsChangedListeners()
        {
            // Changed passes the edited range itself, and one edit raises it exactly once.
            var range = new RangeViewModel(new Range(0, 10), null, null);
            var changed = new List<RangeViewModel>();
            range.Changed += changed.Add;

            range.Left = 5;

            Assert.Equal(new[] { range }, changed);
        }
    }
}
