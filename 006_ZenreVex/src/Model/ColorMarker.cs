using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour the user gives a player, and whether that colour marks a regular or a fish.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public string Color { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public bool IsReg { get; set; }
    }
}
