/*
 * Builds one small hand and converts it three times, each with a different hero name: a player who
 * put money in voluntarily, a player who won without doing so, and a name not seated at all.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer.Helpers;

namespace CalsaLia.Tests.ZenreVex.Replayer
{
    public class ReplayerHandListItemHelperTests
    {
        // The hand list shows what hero won only in hands hero put money in voluntarily.
        [Fact]
        public void HeroWinningsShowOnlyWhenHeroPlayed()
        {
            var hand = new Hand
            {
                FinalPotSize = 12.5,
                HasShowDown = true,
                Players = new List<PlayerInHand>
                {
                    new PlayerInHand { Nickname = "hero", DidVpip = true, AmountWonInHand = 6 },
                    new PlayerInHand { Nickname = "blind", AmountWonInHand = 3 }
                }
            };

            var played = ReplayerHandListItemHelper.Convert(hand, "hero");
            Assert.Same(hand, played.Hand);
            Assert.Equal(12.5, played.FinalPot);
            Assert.True(played.HasShowdown);
            Assert.True(played.HeroDidVpip);
            Assert.Equal(6, played.HeroAmountWon);

            // blind won 3 but has no VPIP, so HeroAmountWon comes out 0 rather than 3.
            var folded = ReplayerHandListItemHelper.Convert(hand, "blind");
            Assert.False(folded.HeroDidVpip);
            Assert.Equal(0, folded.HeroAmountWon);

            // A nickname found in no seat does not throw. The hand's own values still carry over,
            // and the hero flags stay false.
            var absent = ReplayerHandListItemHelper.Convert(hand, "somebody");
            Assert.Equal(12.5, absent.FinalPot);
            Assert.False(absent.HeroDidVpip);
        }
    }
}
