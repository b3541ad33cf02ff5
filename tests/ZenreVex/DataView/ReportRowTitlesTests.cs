/*
 * Checks the converter that titles stack-size rows and the names and first-column headers that
 * report types give. Stack rows are keyed by Range values shown in big blinds, and a Range built
 * from one bound has an open top.
 */
using System;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataView;
using Poker = ZenreVex.Properties.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // A report shows each row under a title made from the row's key, and each report type under a
    // name and a first-column header.
    public class ReportRowTitlesTests
    {
        [Fact]
        public void StacksizeRowsReadAsBigBlindRangesWithAnOpenTopAsPlus()
        {
            var converter = new StacksizeReportRowTitleConverter();

            Assert.Equal("20-40 bb", converter.Convert(new Range(20, 40)));
            // Range(100) has only a lower bound, so its title uses a plus in place of an upper
            // end.
            Assert.Equal("100+ bb", converter.Convert(new Range(100)));
        }

        [Fact]
        public void StacksizeConverterTakesOnlyRangeTitles()
        {
            var converter = new StacksizeReportRowTitleConverter();

            Assert.True(converter.CanConvert(new Range(0, 10)));
            // Only a Range is accepted, so a string that looks like one is refused, and so is
            // null.
            Assert.False(converter.CanConvert("20-40"));
            Assert.False(converter.CanConvert(null));
        }

        [Fact]
        public void CashAndTournamentResultsShareOneNameButNotOneHeader()
        {
            Assert.Equal(Poker.Results, ReportTypes.Results.GetName());
            // Both results reports share one name, but their first-column header tells a game type
            // from a tournament type.
            Assert.Equal(Poker.Results, ReportTypes.TournamentsResults.GetName());
            Assert.Equal(Poker.GameType, ReportTypes.Results.GetFirstColumnHeader());
            Assert.Equal(Poker.TournamentType, ReportTypes.TournamentsResults.GetFirstColumnHeader());
        }

        [Fact]
        public void ReportsWithoutRowsHaveNoFirstColumnHeader()
        {
            // Graphs and last tournaments have no grouped rows, so asking either one for a
            // first-column header throws.
            Assert.Throws<NotImplementedException>(() => ReportTypes.Graphs.GetFirstColumnHeader());
            Assert.Throws<NotImplementedException>(() => ReportTypes.LastTournaments.GetFirstColumnHeader());
        }
    }
}
