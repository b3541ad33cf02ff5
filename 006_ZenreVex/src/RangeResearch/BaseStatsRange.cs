using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Ranges of a player's preflop statistics (percentages) and hands count. The default ranges
    /// let every player through.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(Model.FishRegOption))]
    [Serializable]
    public class BaseStatsRange
    {
        [ProtoMember(1)]
        public Range VpipRange = Range.ZeroTo100;

        [ProtoMember(2)]
        public Range PfrRange = Range.ZeroTo100;

        [ProtoMember(3)]
        public Range VpipPfrDifference = Range.ZeroTo100;

        [ProtoMember(4)]
        public Range LimpRange = Range.ZeroTo100;

        [ProtoMember(5)]
        public Range HandsRange = Range.ZeroToInf;
    }
}
