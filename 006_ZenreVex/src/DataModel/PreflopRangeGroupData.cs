/*
 * Collects data for one preflop range group: the hand numbers go into a range and the matching
 * hand ids go into a list. Both add methods update the two together, so HandsCount counts hand
 * ids, not distinct hand numbers.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataModel
{
    public class PreflopRangeGroupData
    {
        public PreflopRangeGroup Group;
        public PreflopRangeHoldem IntersectionRange;
        public List<int> HandIds { get; set; }
        public int HandsCount => HandIds.Count;

        /// <summary>
        /// The group's data with no hands yet.
        /// </summary>
        public PreflopRangeGroupData(PreflopRangeGroup group)
        {
            Group = group;
            IntersectionRange = new PreflopRangeHoldem();
            HandIds = new List<int>();
        }

        public void AddPreflopHand(int handNumber, int handId)
        {
            IntersectionRange.AddHandNumber(handNumber);
            HandIds.Add(handId);
        }

        /// <summary>
        /// This is the bulk form: one preflop hand number is added to the range once, while
        /// HandsCount grows by handIds.Count.
        /// </summary>
        public void AddPreflopHand(int preflopHandNumber, List<int> handIds)
        {
            IntersectionRange.AddHandNumber(preflopHandNumber);
            HandIds.AddRange(handIds);
        }
    }
}
