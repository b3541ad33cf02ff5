/*
 * Picks how a diagram's hands are grouped from the ConfigPopupsOnStats limits, and returns null
 * for missing data or too many hands.
 */
using System.Collections.Generic;
using ZenreVex.DataModel;

namespace ZenreVex.DataView.HandList
{
    public class HandListHelper
    {
        public static IEnumerable<HandGrouped> GetHandsGrouped(PostflopDiagramDataProxy data)
        {
            if(data == null) return null;

            // The minimum is checked first. With a minimum of 20, a total of 15 hands returns all
            // hands grouped. Any total above the maximum returns null.
            if(ConfigPopupsOnStats.I.MinHandsCountToGroup > data.TotalHands)
            {
                return data.GetAllHandsGrouped();
            }

            if(data.TotalHands > ConfigPopupsOnStats.I.MaxHandsCountToGroup)
            {
                return null;
            }

            return data.GetHandsGrouped(ConfigPopupsOnStats.I.HandsPerGroup);
        }
    }
}
