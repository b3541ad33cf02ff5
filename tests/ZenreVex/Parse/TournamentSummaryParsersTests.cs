/*
 * Feeds hand-written tournament summaries in several room formats to
 * TournamentSummaryParseHelper.ParseOrCatch, which has to pick the right parser from the text
 * alone. Each test then checks what the parse gives: ids, the buy-in and rake split, currency,
 * start time, places, prizes, hero flags and entry counts. A hand history sent to the same entry
 * point must yield null. The last test orders a mix of file paths with AutoImportFilesSorter and
 * expects every hand-history file ahead of every summary file.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Import.AutoImport;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    /// <summary>
    /// Made-up summaries of each room read through TournamentSummaryParseHelper, which picks the
    /// parser by the text.
    /// </summary>
    public class TournamentSummaryParsersTests
    {
        [Fact]
        public void PokerStarsSummaryGivesEveryPlaceAndTheHero()
        {
            // The first two buy-in parts add up to BuyIn, 7.50 + 2.50 = 10, and the last part is
            // the rake. The third place line ends in a comma with no amount, and its name holds
            // parentheses and a comma of its own.
            var summary = TournamentSummaryParseHelper.ParseOrCatch(
@"PokerStars Tournament #2345678901, No Limit Hold'em
Buy-In: $7.50/$2.50/$1.00 USD
180 players
Total Prize Pool: $1,800.00 USD
Tournament started 2020/01/15 18:00:00 CET [2020/01/15 12:00:00 ET]

  1: Player One (Germany), $1,540.00 (30%)
  2: Hero (Russia), $360.00 (20%)
  3: Mr (Big), Guy (Canada),
Tournament finished 2020/01/15 21:40:12 CET [2020/01/15 15:40:12 ET]
You made 2 re-entries and received a total of $360.00.
You finished in 2nd place and received $360.00.");

            Assert.Equal(2345678901, summary.TournamentId);
            Assert.Equal(Rooms.PokerStars, summary.Room);
            Assert.Equal(10.0, summary.BuyIn, 6);
            Assert.Equal(1.0, summary.Rake, 6);
            Assert.Equal(Currencies.Dollar, summary.Currency);
            Assert.Equal(180, summary.TotalPlayers);
            // Only the first timestamp on the start line counts; the bracketed second time is
            // ignored, which gives 18:00.
            Assert.Equal(new DateTime(2020, 1, 15, 18, 0, 0), summary.StartDate);
            // Only the final parenthesised part, the country, is cut from a place line, so a
            // nickname keeps its own brackets and commas.
            Assert.Equal(new[] { "Player One", "Hero", "Mr (Big), Guy" }, summary.PlayerDatas.Select(x => x.Nickname));
            Assert.Equal(new[] { 1, 2, 3 }, summary.PlayerDatas.Select(x => x.Place));
            // A place with no amount gets a prize of 0.
            Assert.Equal(new[] { 1540.0, 360.0, 0 }, summary.PlayerDatas.Select(x => x.Prize));
            Assert.Equal(new[] { false, true, false }, summary.PlayerDatas.Select(x => x.IsHero));
            // Two re-entries give the hero 1 + 2 = 3 entries; every other player counts one.
            Assert.Equal(new[] { 1, 3, 1 }, summary.PlayerDatas.Select(x => x.EntriesCount));
            Assert.False(summary.IsSatellite);
            // ParseDateTime also reads the start time from a bare header plus start line, and it
            // must agree with the full parse.
            Assert.Equal(summary.StartDate, TournamentSummaryParseHelper.ParseDateTime("PokerStars Tournament #1\nTournament started 2020/01/15 18:00:00 CET"));
        }

        [Fact]
        public void PokerStarsSatelliteWinnersGetTheTargetBuyInAsPrize()
        {
            // The buy-in is paid in points and seats are won rather than paid, so each Qualified
            // place is valued at the target tournament's buy-in.
            var summary = TournamentSummaryParseHelper.ParseOrCatch(
@"PokerStars Tournament #55, No Limit Hold'em
Buy-In: 100 FPP
Target Tournament #77 Buy-In: $215.00 USD
  1: Hero (Russia), Qualified (50%)
  2: Other (Chile), Qualified (50%)
  3: Third (Peru),
You finished in 1st place.");

            Assert.True(summary.IsSatellite);
            Assert.Equal(Currencies.Points, summary.Currency);
            Assert.Equal(100.0, summary.BuyIn);
            // Qualified marks a satellite winner. A place with nothing after its comma is not one
            // and gets 0.
            Assert.Equal(new[] { true, true, false }, summary.PlayerDatas.Select(x => x.IsSatelliteWinner));
            Assert.Equal(new[] { 215.0, 215.0, 0 }, summary.PlayerDatas.Select(x => x.Prize));
            Assert.True(summary.PlayerDatas[0].IsHero);
        }

        [Fact]
        public void WinamaxSummaryGivesTheHerosResultWithoutTheBounty()
        {
            // Numbers here use a space as the thousands separator, the buy-in is two euro amounts,
            // and the won line adds a bounty after a plus sign.
            var summary = TournamentSummaryParseHelper.ParseOrCatch(
@"Winamax Poker - Tournament summary : Monster Stack(123456789)
Player : Hero Name
Buy-In : 0.90€ + 0.10€
Registered players : 1 234
Prizepool : 1 000€
Tournament started 2020/01/15 18:00:00 UTC
You played 1h 20min
You finished in 12th place
You won 1 250.50€ + Bounty 2.50€");

            // The id comes from the parentheses after the name, and the text before them becomes
            // UniqueTournamentName.
            Assert.Equal((123456789L, Rooms.Winamax, "Monster Stack"), (summary.TournamentId, summary.Room, summary.UniqueTournamentName));
            Assert.Equal(0.9, summary.BuyIn, 6);
            Assert.Equal(0.1, summary.Rake, 6);
            Assert.Equal(Currencies.Euro, summary.Currency);
            Assert.Equal(new DateTime(2020, 1, 15, 18, 0, 0), summary.StartDate);
            // This format lists no other players, so exactly one entry comes out, named from the
            // Player line.
            var hero = summary.PlayerDatas.Single();
            Assert.Equal("Hero Name", hero.Nickname);
            Assert.True(hero.IsHero);
            Assert.Equal(12, hero.Place);
            // 1 250.50 is read as 1250.5, and the 2.50 bounty is left out of the prize.
            Assert.Equal(1250.5, hero.Prize, 6);
        }

        [Fact]
        public void PacificSummaryReadsDayMonthYearDates()
        {
            // The start date is written day first, so the first number is the day and the second
            // the month.
            var summary = TournamentSummaryParseHelper.ParseOrCatch(
@"***** 888poker Tournament Summary *****
Tournament ID: 987654
Buy-In: $10 + $1
Players: 45
Tournament started: 05 02 2020 18:30:00
1: One, $300
2: Hero, $150
3: Three
You finished in 2nd place");

            Assert.Equal(Rooms.Pacific, summary.Room);
            Assert.Equal(987654, summary.TournamentId);
            Assert.Equal(10.0, summary.BuyIn);
            Assert.Equal(1.0, summary.Rake);
            Assert.Equal(45, summary.TotalPlayers);
            Assert.Equal(new DateTime(2020, 2, 5, 18, 30, 0), summary.StartDate);
            // $300 and $150 come from the place lines; the third line has no prize and gives 0.
            Assert.Equal(new[] { 300.0, 150, 0 }, summary.PlayerDatas.Select(x => x.Prize));
            Assert.Equal("Hero", summary.PlayerDatas.Single(x => x.IsHero).Nickname);
        }

        [Fact]
        public void PokerTrackerSummaryNamesTheRoomAndNoHero()
        {
            // A tracking tool's export names the real room on a Site line and marks no hero; a
            // prize sits in the last parentheses of its place line.
            var summary = TournamentSummaryParseHelper.ParseOrCatch(
@"PokerTracker Tournament Summary
Site: Party Poker
Tournament #: 4455
Started: 2020/01/15 18:00:00
Buy-In: €4.50 + €0.50
Total Players: 6
Place: 1, Winner (Jr) (€18.00)
Place: 2, Second");

            Assert.True(summary.IsImportedFromPT4);
            Assert.Equal(Rooms.PartyPoker, summary.Room);
            Assert.Equal(Currencies.Euro, summary.Currency);
            // Only the last parenthesised amount is taken as the prize, so Winner (Jr) keeps its
            // (Jr).
            Assert.Equal(new[] { "Winner (Jr)", "Second" }, summary.PlayerDatas.Select(x => x.Nickname));
            Assert.Equal(new[] { 18.0, 0 }, summary.PlayerDatas.Select(x => x.Prize));
            Assert.DoesNotContain(summary.PlayerDatas, x => x.IsHero);
        }

        [Fact]
        public void TextOfNoSummaryParsesToNull()
        {
            // A hand-history header is not a summary, and ParseOrCatch yields null for it.
            Assert.Null(TournamentSummaryParseHelper.ParseOrCatch("PokerStars Hand #1: Tournament #2, $1+$0.10 USD"));
        }

        [Fact]
        public void AutoImportSortsSummaryFilesAfterHandFiles()
        {
            var files = new[]
            {
                Path.Combine("hh", @"TS20200115 T2345678901 No Limit Hold'em $10 + $1.txt"),
                Path.Combine("hh", @"20200115_Monster Stack(123456789)_real_holdem_no-limit_summary.txt"),
                Path.Combine("hh", @"HH20200115 T2345678901 No Limit Hold'em $10 + $1.txt"),
                Path.Combine("hh", @"888poker Tournament Summary 987654.txt"),
                Path.Combine("hh", @"20200115_Monster Stack(123456789)_real_holdem_no-limit.txt"),
            };

            // AutoImportFilesSorter serves as the IComparer<string> for OrderBy over the full
            // paths.
            var sorted = files.OrderBy(x => x, new AutoImportFilesSorter()).ToList();

            // The two hand-history files come first, the one without a _summary suffix ahead of
            // the one with the HH prefix.
            Assert.Equal(new[] { files[4], files[2] }, sorted.Take(2));
            // The three summary files, with a _summary suffix, a Tournament Summary name or a TS
            // prefix, come after them in this order.
            Assert.Equal(new[] { files[1], files[3], files[0] }, sorted.Skip(2));
        }
    }
}
