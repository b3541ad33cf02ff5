/*
 * Pairs a Hand with a FilterGroup. Both are public mutable fields and may be null.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    public class HandGrouped
    {
        public Hand Hand;
        public FilterGroup Group;

        public HandGrouped(Hand hand, FilterGroup group)
        {
            Hand = hand;
            Group = group;
        }
    }
}
