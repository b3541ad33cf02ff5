using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A 2.0 filter group (.fgroup file).
    /// </summary>
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public string Abbreviation;

        [ProtoMember(3)]
        public string Color;

        [ProtoMember(4)]
        public bool IsWeak;
    }
}
