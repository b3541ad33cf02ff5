using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat page item listing the player's hands that hit a filter.
    /// </summary>
    [ProtoContract]
    public class HandsContainer : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }
    }
}
