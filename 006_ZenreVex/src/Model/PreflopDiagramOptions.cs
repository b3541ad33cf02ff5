using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A preflop range diagram of the hands that hit a filter, drawn at one of the allowed sizes.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramOptions : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public int SizeId { get; set; }

        public PreflopDiagramOptions()
        {
        }

        public PreflopDiagramOptions(int filterId)
        {
            FilterId = filterId;
        }
    }
}
