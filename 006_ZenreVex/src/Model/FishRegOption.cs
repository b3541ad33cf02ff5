using System;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.RangeResearch;

namespace ZenreVex.Model
{
    /// <summary>
    /// Which players of a game type count as regulars: those whose statistics lie in all the
    /// ranges; the others are fish.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class FishRegOption : BaseStatsRange
    {
        /// <summary>
        /// Limp is the percentage of limp opportunities taken.
        /// </summary>
        public bool IsReg(BaseStats stats)
        {
            double limp = stats.LimpOpps == 0 ? 0 : stats.LimpCases * 100.0 / stats.LimpOpps;
            return VpipRange.Contains(stats.Vpip)
                   && PfrRange.Contains(stats.Pfr)
                   && VpipPfrDifference.Contains(stats.Vpip - stats.Pfr)
                   && LimpRange.Contains(limp)
                   && HandsRange.Contains(stats.Hands);
        }
    }
}
