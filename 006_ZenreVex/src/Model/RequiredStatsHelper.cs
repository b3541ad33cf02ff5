using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Which required stats a blinds-vs-steal cell needs.
    /// </summary>
    public static class RequiredStatsHelper
    {
        /// <summary>
        /// The big- and small-blind stats of the blind's reply to a button steal: fold, call or
        /// raise. Any other action needs none.
        /// </summary>
        public static IEnumerable<RequiredStats> GetBlindsVsStealStats(ActionTypes actionType)
        {
            switch (actionType)
            {
                case ActionTypes.Fold:
                    return new[] { RequiredStats.FoldToStealBBvsBTN, RequiredStats.FoldToStealSBvsBTN };
                case ActionTypes.Call:
                    return new[] { RequiredStats.CallToStealBBvsBTN, RequiredStats.CallToStealSBvsBTN };
                case ActionTypes.Raise:
                    return new[] { RequiredStats.RaiseToStealBBvsBTN, RequiredStats.RaiseToStealSBvsBTN };
            }

            return Enumerable.Empty<RequiredStats>();
        }
    }
}
