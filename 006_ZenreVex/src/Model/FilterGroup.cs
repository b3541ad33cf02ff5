/*
 * Holds a filter group's serialized settings: filter id, abbreviation, color and a weak flag.
 * ShortId asks FilterGroupsIdRepository for a short key from the inherited Id and caches it.
 */
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public string Abbreviation { get; set; }

        [ProtoMember(3)]
        public string Color { get; set; }

        [ProtoMember(4)]
        public bool IsWeak { get; set; }

        private ushort _shortId;
        public ushort ShortId
        {
            get
            {
                // Zero marks "not fetched yet", so if the repository returns 0 it is asked again
                // on every read.
                if (_shortId == 0)
                {
                    _shortId = global::Common.Workflow.Get<FilterGroupsIdRepository>().GetShort(Id);
                }
                
                return _shortId;
            }
        }
    }
}
