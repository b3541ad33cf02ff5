/*
 * The same pairing as HandGrouped, but it holds an integer hand id instead of a loaded Hand.
 */
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    public class HandIdGrouped
    {
        public int HandId;
        public FilterGroup Group;

        public HandIdGrouped(int handId, FilterGroup group)
        {
            HandId = handId;
            Group = group;
        }
    }
}
