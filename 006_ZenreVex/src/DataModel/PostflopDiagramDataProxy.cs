/*
 * Answers queries over a list of postflop cells, each holding the ids of the hands that fell into
 * one filter group. Hand lists are built by flattening the cells' id lists, sometimes loading full
 * hands through HandsFromDatabaseProvider, and tagging each hand with its group through
 * GetGroupForHand. The returned sequences are lazy LINQ queries, so their lookups run only when
 * they are enumerated and see the cell list as it is at that moment.
 */
namespace ZenreVex.DataModel
{
    #region

    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using ZenreVex.Database;
    using ZenreVex.DataView.HandList;
    using ZenreVex.Model;
    using ZenreVex.ParseAndProcess;

    #endregion

    public class PostflopDiagramDataProxy
    {
        public List<PostflopDiagramCellDataProxy> ListCellDataProxies;
        public int TotalHands;
        public StatData StatData;

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterGroup GetGroupForHand(int handId)
        {
            // SingleOrDefault scans every cell. It returns null when no cell holds the id and
            // throws InvalidOperationException when more than one does, so a hand id must belong
            // to at most one cell.
            var cellData = this.ListCellDataProxies.SingleOrDefault(x => x.ListHitedHandsIds.Contains(handId));
            return cellData != null ? cellData.FilterGroup : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandGrouped> GetAllHandsGrouped()
        {
            // Each loaded hand triggers a full scan of the cells in GetGroupForHand, so the cost
            // grows with the number of cells times the number of hands.
            return HandsFromDatabaseProvider.ToHandsFromDatabase(
                this.ListCellDataProxies.SelectMany(x => x.ListHitedHandsIds),
                true,
                true).Select(a => new HandGrouped(a, this.GetGroupForHand(a.IdInDatabase)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandIdGrouped> GetAllHandsIdsGrouped()
        {
            return
                this.ListCellDataProxies.SelectMany(x => x.ListHitedHandsIds)
                    .Select(a => new HandIdGrouped(a, this.GetGroupForHand(a)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandGrouped> GetHandsGrouped(int maxHandsPerGroup)
        {
            return
                HandsFromDatabaseProvider.ToHandsFromDatabase(
                    this.ListCellDataProxies.SelectMany(
                        x => x.ListHitedHandsIds.Take(maxHandsPerGroup)),
                    true,
                    true).Select(x => new HandGrouped(x, this.GetGroupForHand(x.IdInDatabase)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandGrouped> GetHandsForGroup(int filterGroupId)
        {
            var cell = this.ListCellDataProxies.FirstOrDefault(x => x.FilterGroupId == filterGroupId);

            // An unknown group id yields null rather than an empty sequence, so callers must check
            // for null before enumerating.
            return cell != null
                ? HandsFromDatabaseProvider.ToHandsFromDatabase(cell.ListHitedHandsIds, true, true)
                    .Select(x => new HandGrouped(x, this.GetGroupForHand(x.IdInDatabase)))
                : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandIdGrouped> GetHandsIdsForGroup(int filterGroupId)
        {
            var cell = this.ListCellDataProxies.FirstOrDefault(x => x.FilterGroupId == filterGroupId);

            // The same rule holds here: the null-conditional operator returns null when no cell
            // has this group id.
            return cell?.ListHitedHandsIds.Select(x => new HandIdGrouped(x, this.GetGroupForHand(x)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<double> GetActionProfits(int filterGroupId)
        {
            // This returns the cell's own list, so changes a caller makes to it show up in the
            // cell; an unknown group gives null.
            return
                this.ListCellDataProxies.FirstOrDefault(x => x.FilterGroupId == filterGroupId)
                    ?.ActionProfitsInHands;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramCellDataProxy GetCellDataProxy(int filterGroupId)
        {
            return this.ListCellDataProxies.FirstOrDefault(x => x.FilterGroupId == filterGroupId);
        }

        #endregion
    }
}
