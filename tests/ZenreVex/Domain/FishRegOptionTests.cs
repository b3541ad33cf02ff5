/*
 * Checks how FishRegOption labels a player a regular or a fish from the VPIP, PFR, their
 * difference and limp ranges. It also checks that an option with no ranges set calls everyone a
 * regular.
 */
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    public class FishRegOptionTests
    {
        // The limit-game definition of a regular from ConfigGameTypes.Default.
        private static readonly FishRegOption LimitReg = new FishRegOption
        {
            LimpRange = new Range(0, 2),
            VpipRange = new Range(20, 40),
            PfrRange = new Range(15, 30),
            VpipPfrDifference = new Range(0, 15)
        };

        [Fact]
        public void PlayerInsideEveryRangeIsARegular()
        {
            // 30 VPIP and 20 PFR cases over 100 opportunities, a gap of 10 and 1 limp in 100:
            // every value lies inside its range.
            var stats = new BaseStats { VpipOpps = 100, VpipCases = 30, PfrCases = 20, LimpOpps = 100, LimpCases = 1, Hands = 100 };

            Assert.True(LimitReg.IsReg(stats));
        }

        [Fact]
        public void WideOrLimpingPlayerIsAFish()
        {
            // Loose: VPIP 45 is over 40 and its gap of 35 is over 15. Limper: only the limp rate,
            // 10 against a top of 2, is out.
            var loose = new BaseStats { VpipOpps = 100, VpipCases = 45, PfrCases = 10, LimpOpps = 100, Hands = 100 };
            var limper = new BaseStats { VpipOpps = 100, VpipCases = 30, PfrCases = 20, LimpOpps = 100, LimpCases = 10, Hands = 100 };

            Assert.False(LimitReg.IsReg(loose));
            Assert.False(LimitReg.IsReg(limper));
        }

        [Fact]
        public void DefaultOptionCountsEveryoneAsRegular()
        {
            // Even empty stats with no opportunities pass when no range is set.
            Assert.True(new FishRegOption().IsReg(new BaseStats()));
        }
    }
}
