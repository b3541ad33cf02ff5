/*
 * Pairs a filter id with a stat range and a minimum opportunity count, and turns them into
 * readable text.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public Common.Range Range;

        [ProtoMember(3)]
        public int MinOpportuniesCount;

        public string GetDescription()
        {
            var filter = FilterId.GetFilter();
            // When the id resolves to no filter, the description is null, not empty text.
            if (filter == null)
            {
                return null;
            }

            return $"{Range.GetDescription(filter.Name, 2)} (min opps = {MinOpportuniesCount})";
        }
    }
}
