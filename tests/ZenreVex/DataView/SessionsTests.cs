/*
 * Feeds unordered cash hands to SessionsHelper.GetSessions and checks the sessions it returns and
 * the summary it gives through its out parameter.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The sessions window cuts a player's cash hands into sessions: a pause of more than half an
    // hour ends a session.
    public class SessionsTests
    {
        [Fact]
        public void HandsAreCutIntoSessionsAtPausesOfMoreThanHalfAnHour()
        {
            MainCurrencySettings.SaveDollar();
            var start = new DateTime(2026, 3, 1, 18, 0, 0);
            ReportHandData Hand(int minutes, int amountWonInCents) =>
                new ReportHandData { Date = start.AddMinutes(minutes), AmountWon = amountWonInCents, BBAmount = 50, Currency = Currencies.Dollar };

            SessionsSummary summary;
            // Hands at 0, 10 and 35 minutes stay together, with gaps of 10 and 25 minutes. The
            // 35-minute gap to minute 70 starts a second session holding 70 and 71.
            var sessions = SessionsHelper.GetSessions(new[] { Hand(70, 100), Hand(0, 50), Hand(35, -25), Hand(10, 0), Hand(71, 50) }, out summary);

            Assert.Equal(new[] { start, start.AddMinutes(70) }, sessions.Select(x => x.DateStarts));
            // A session runs from its first hand to its last, so 35 and 1 minutes. The total adds
            // these lengths to 36 minutes rather than taking the 71-minute span.
            Assert.Equal(new[] { TimeSpan.FromMinutes(35), TimeSpan.FromMinutes(1) }, sessions.Select(x => x.Length));
            Assert.Equal(new[] { 3, 2 }, sessions.Select(x => x.WinningsData.HandsCount));
            // First session: 50 + 0 - 25 = 25 cents.
            Assert.Equal(0.25, sessions[0].WinningsData.AmountWon, 6);
            Assert.Equal(TimeSpan.FromMinutes(36), summary.TotalLength);
            Assert.Equal(5, summary.WinningsData.HandsCount);
            // All five hands: 175 cents over a 50-cent big blind is 3.5.
            Assert.Equal(3.5, summary.WinningsData.AmountWonInBB, 6);
        }
    }
}
