using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour shown for a statistic whose value falls into Range (ColorRangesHelper).
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class ColorRange
    {
        [ProtoMember(1)]
        public string Color { get; set; }

        [ProtoMember(2)]
        public Range Range { get; set; }
    }
}
