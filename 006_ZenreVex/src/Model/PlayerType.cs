/*
 * Serialized player-type profile: fish and reg flags, VPIP, PFR and hand-count ranges, plus
 * per-filter ranges, each with its own minimum opportunity count.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PlayerTypeProfile : MultiEntity
    {
        [ProtoMember(1)]
        public bool IsFish;

        [ProtoMember(2)]
        public bool IsReg;

        [ProtoMember(3)]
        public List<FilterRange> FilterRanges;

        [ProtoMember(4)]
        public Range VpipRange;

        [ProtoMember(5)]
        public Range PfrRange;

        [ProtoMember(6)]
        public Range HandsRange;
    }

    [ProtoContract]
    public class FilterRange
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public Range Range;

        /// <summary>
        /// IsRequired makes protobuf-net write MinOpps even when it is zero.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public int MinOpps;
    }
}
