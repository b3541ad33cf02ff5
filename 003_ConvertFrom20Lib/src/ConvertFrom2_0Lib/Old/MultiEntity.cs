using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 base of filters and filter groups; the ProtoInclude tags name the subtype in the
    /// old files.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(Filter))]
    [ProtoInclude(11, typeof(FilterGroup))]
    public class MultiEntity
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public bool IsBase;

        [ProtoMember(4)]
        public string Description;
    }
}
