using System;
using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 bet sizing (Config\betSizing.cg, protobuf), also kept inside each 2.0 filter.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigBetSizing : IOldConvert<ZenreVex.Config.ConfigBetSizing>
    {
        [ProtoMember(1)]
        public List<BetSizingOption> BetSizingOptions;

        [ProtoMember(2)]
        public bool DoNotCalculateBetSizingStats;

        public ZenreVex.Config.ConfigBetSizing Convert()
        {
            return FilterConverter.ConvertConfigBetSizing(this);
        }
    }

    /// <summary>
    /// A 2.0 bet sizing option. Its field numbers are those of ZenreVex.Model.BetSizingOption,
    /// so it converts by being written with the old model and read as the current class.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class BetSizingOption
    {
        [ProtoMember(1)]
        public int IdShort;

        [ProtoMember(2)]
        public string Description;

        [ProtoMember(3, IsRequired = true)]
        public ActionTypes ActionType;

        [ProtoMember(5, IsRequired = true)]
        public HandStage HandStage;

        [ProtoMember(6)]
        public Range AmountRange;

        [ProtoMember(7, IsRequired = true)]
        public bool ToPot;

        [ProtoMember(8)]
        public bool InBB;

        [ProtoMember(9)]
        public bool ToPrevAction;
    }
}
