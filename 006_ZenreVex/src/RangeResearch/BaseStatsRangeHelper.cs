using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    public static class BaseStatsRangeHelper
    {
        /// <summary>
        /// Every range is the widest, so every player is in it.
        /// </summary>
        public static bool IsDefault(BaseStatsRange range)
        {
            return range.VpipRange.Equals(Range.ZeroTo100Instance) &&
                   range.PfrRange.Equals(Range.ZeroTo100Instance) &&
                   range.VpipPfrDifference.Equals(Range.ZeroTo100Instance) &&
                   range.LimpRange.Equals(Range.ZeroTo100Instance) &&
                   range.HandsRange.Equals(Range.ZeroToInfInstance);
        }

        /// <summary>
        /// The player's statistics lie in all the ranges, as in FishRegOption.IsReg.
        /// </summary>
        public static bool Contains(BaseStatsRange range, BaseStats stats)
        {
            double limp = stats.LimpOpps == 0 ? 0 : stats.LimpCases * 100.0 / stats.LimpOpps;
            return range.VpipRange.Contains(stats.Vpip)
                   && range.PfrRange.Contains(stats.Pfr)
                   && range.VpipPfrDifference.Contains(stats.Vpip - stats.Pfr)
                   && range.LimpRange.Contains(limp)
                   && range.HandsRange.Contains(stats.Hands);
        }
    }
}
