using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Key of a player's statistics against one hero in one game type option.
    /// </summary>
    [ProtoContract]
    public class HerosGameTypeDataKey : IEquatable<HerosGameTypeDataKey>
    {
        [ProtoMember(1)]
        public int GameTypeOptionId;

        [ProtoMember(2)]
        public byte HeroId;

        public bool Equals(HerosGameTypeDataKey other)
        {
            return other != null && GameTypeOptionId == other.GameTypeOptionId && HeroId == other.HeroId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HerosGameTypeDataKey);
        }

        public override int GetHashCode()
        {
            return GameTypeOptionId * 397 ^ HeroId;
        }
    }
}
