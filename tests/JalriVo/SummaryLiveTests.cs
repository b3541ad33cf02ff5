/*
 * Tests SummaryLive, which gathers each seat's winnings and shown cards. AddPotWon adds to a
 * seat's existing entry instead of creating another, FinalPot sums all winnings, and shown cards
 * for any seat turn HasShowdown on. Verify, the two lookups and Clone are covered as well.
 */
using System;
using JalriVo;
using Xunit;

namespace CalsaLia.Tests.JalriVo
{
    public class SummaryLiveTests
    {
        [Fact]
        public void PotsAddUpPerSeatAndShownCardsMakeAShowdown()
        {
            var summary = new SummaryLive();
            summary.AddPotWon(4, 10);
            // Seat 4 wins 10 and then 4, so its PotWon is 14; with seat 5's 6 the FinalPot is 20,
            // spread over two entries.
            summary.AddPotWon(4, 4);
            summary.AddPotWon(5, 6);
            Assert.False(summary.HasShowdown);

            summary.AddPocketCards(5, "AhKh");
            // A second showing for the same seat replaces the first cards instead of adding
            // another entry.
            summary.AddPocketCards(5, "QsQd");

            Assert.Equal(2, summary.SummaryPlayerInfos.Count);
            Assert.Equal(14, summary.GetPlayerInfo(4).PotWon);
            Assert.Equal(20, summary.FinalPot);
            Assert.True(summary.HasShowdown);
            Assert.Equal("QsQd", summary.FindPlayerInfo(5).ShownCards);
            summary.Verify();
        }

        [Fact]
        public void VerifyRejectsBadSeatsAndWinnersWithoutWinnings()
        {
            var summary = new SummaryLive();
            // A winner with no winnings fails Verify until PotWon is set to 5; an entry for seat
            // 11 then fails again.
            summary.SummaryPlayerInfos.Add(new SummaryPlayerInfoLive { SeatNmb = 3, IsWinner = true });
            Assert.Throws<InvalidOperationException>(() => summary.Verify());

            summary.SummaryPlayerInfos[0].PotWon = 5;
            summary.Verify();

            summary.AddPotWon(11, 1);
            Assert.Throws<InvalidOperationException>(() => summary.Verify());
        }

        [Fact]
        public void UnknownSeatsAndBlankCardsAreRefused()
        {
            var summary = new SummaryLive();

            // FindPlayerInfo returns null for an unknown seat, GetPlayerInfo throws for it, and a
            // blank card string is refused.
            Assert.Null(summary.FindPlayerInfo(2));
            Assert.Throws<InvalidOperationException>(() => summary.GetPlayerInfo(2));
            Assert.Throws<ArgumentException>(() => summary.AddPocketCards(2, " "));
        }

        [Fact]
        public void CloneCopiesEachSeat()
        {
            var summary = new SummaryLive();
            summary.AddPotWon(4, 10);

            // Each seat entry is copied, so adding 5 to seat 4 in the clone gives 15 there and
            // leaves the original at 10.
            var clone = (SummaryLive)summary.Clone();
            clone.AddPotWon(4, 5);

            Assert.Equal(10, summary.FinalPot);
            Assert.Equal(15, clone.FinalPot);
        }
    }
}
