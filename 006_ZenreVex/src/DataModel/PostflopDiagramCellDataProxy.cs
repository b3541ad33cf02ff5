/*
 * Holds one filter group's result in a postflop diagram: the group, the ids of the hands it hit,
 * per-hand profits and a summed profit.
 */
namespace ZenreVex.DataModel
{
    #region

    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using ZenreVex.Database;
    using ZenreVex.DataView.HandList;
    using ZenreVex.Model;

    #endregion

    public class PostflopDiagramCellDataProxy
    {
        public int FilterGroupId;

        public FilterGroup FilterGroup;

        public int HitedHandsCount;

        public List<int> ListHitedHandsIds;

        public List<double> ActionProfitsInHands;

        public double ActionProfit;

        public double ActionProfitAverage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Both operands are doubles, so a zero hand count gives infinity or NaN rather
                // than an exception; for example, 12.5 over 5 hands gives 2.5.
                return ActionProfit / this.HitedHandsCount;
            }
        }
    }
}
