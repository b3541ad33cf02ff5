/*
 * Checks which hand dates a ReportDateRange takes: specific dates, with or without a time on the
 * end date, the empty range that takes everything, which flag wins when several are set, and a
 * window counted back from now.
 */
using System;
using Xunit;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // A report takes only the hands whose date its date range hits (reports, sessions, graphs).
    public class ReportDateRangeTests
    {
        [Fact]
        public void SpecificDatesWithoutATimeTakeTheWholeLastDay()
        {
            var range = new ReportDateRange
            {
                IsSpecificDatesSelected = true,
                DateStarts = new DateTime(2020, 3, 1),
                DateEnds = new DateTime(2020, 3, 5)
            };

            // An end date at midnight stands for the whole of 5 March, so 23:30 that day is in,
            // while 00:30 on 6 March and 23:59 on 29 February are out.
            Assert.True(range.Hits(new DateTime(2020, 3, 5, 23, 30, 0)));
            Assert.False(range.Hits(new DateTime(2020, 3, 6, 0, 30, 0)));
            Assert.False(range.Hits(new DateTime(2020, 2, 29, 23, 59, 0)));
        }

        [Fact]
        public void SpecificDatesWithATimeEndThere()
        {
            var range = new ReportDateRange
            {
                IsSpecificDatesSelected = true,
                DateStarts = new DateTime(2020, 3, 1),
                DateEnds = new DateTime(2020, 3, 5, 18, 0, 0)
            };

            // With a time on the end date the range stops exactly there: 18:00 is in, one minute
            // later is out.
            Assert.True(range.Hits(new DateTime(2020, 3, 5, 18, 0, 0)));
            Assert.False(range.Hits(new DateTime(2020, 3, 5, 18, 1, 0)));
        }

        [Fact]
        public void NothingSelectedTakesEveryHand()
        {
            var range = new ReportDateRange();

            // With no flag set there is no range at all, and the absent range takes any date or
            // span.
            Assert.Null(range.GetDateRange());
            Assert.True(range.Hits(new DateTime(2001, 1, 1)));
            Assert.True(range.Intersects(new DateTime(2001, 1, 1), new DateTime(2001, 1, 2)));
        }

        [Fact]
        public void TheFirstFlagInOrderDecides()
        {
            // Yesterday comes before the last-days window, so a hand of two days ago is not taken
            // although the 30-day window would hold it.
            var range = new ReportDateRange { Yesterday = true, IsLastDaysSelected = true, LastDaysCount = 30 };

            Assert.False(range.Hits(DateTime.Today.AddDays(-2)));
            // Today minus twelve hours is always noon yesterday, inside the Yesterday window.
            Assert.True(range.Hits(DateTime.Today.AddHours(-12)));
        }

        [Fact]
        public void LastHoursCountBackFromNow()
        {
            var range = new ReportDateRange { IsLastHoursSelected = true, LastHoursCount = 3 };

            // Three hours back from now: two hours ago is inside the window, four hours ago is
            // not.
            Assert.True(range.Hits(DateTime.Now.AddHours(-2)));
            Assert.False(range.Hits(DateTime.Now.AddHours(-4)));
        }
    }
}
