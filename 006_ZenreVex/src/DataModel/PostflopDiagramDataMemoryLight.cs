using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands behind a postflop diagram: one PostflopCellHandData per hand, hit filter group
    /// (short id) and board group.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDataMemoryLight : ICloneable<PostflopDiagramDataMemoryLight>
    {
        [ProtoMember(1)]
        public List<PostflopCellHandData> HandsIds = new List<PostflopCellHandData>();

        public bool IsEmpty()
        {
            return HandsIds.Count == 0;
        }

        /// <summary>
        /// A hand already stored for the same group, board group and bet sizing is added again
        /// only when duplicates are allowed; insert puts the hand at the front.
        /// </summary>
        public void AddHand(int handId, List<ushort> hitedGroups, bool insert, bool isVsHero, List<ushort> hitedBoardGroups, ushort dateHash,
            int betSizingId, double actionProfit, bool facedRaiseOrBet, byte heroId, bool allowDuplicates)
        {
            var boardGroups = hitedBoardGroups != null && hitedBoardGroups.Count > 0 ? hitedBoardGroups : new List<ushort> { 0 };
            foreach (var groupId in hitedGroups)
                foreach (var boardGroupId in boardGroups)
                {
                    if (!allowDuplicates && HandsIds.Any(x => x.HandId == handId && x.FilterGroupId == groupId && x.BoardGroupId == boardGroupId && x.BetSizingId == betSizingId))
                        continue;

                    var data = new PostflopCellHandData(groupId, handId, boardGroupId, isVsHero, dateHash, betSizingId, actionProfit, facedRaiseOrBet, heroId);
                    if (insert)
                        HandsIds.Insert(0, data);
                    else
                        HandsIds.Add(data);
                }
        }

        public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight data)
        {
            HandsIds.AddRange(data.HandsIds);
            return this;
        }

        public PostflopDiagramDataMemoryLight Clone()
        {
            return new PostflopDiagramDataMemoryLight().AddData(this);
        }

        /// <summary>
        /// One cell per requested group (long ids); each hand counts once, under the first listed
        /// group that holds it and passes handFilter. toSort puts the newest hands (highest ids) first.
        /// </summary>
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupIds, Func<PostflopCellHandData, bool> handFilter, bool toSort, bool excludeIfFacedRaiseOrBet)
        {
            var repository = Workflow.Get<FilterGroupsIdRepository>();
            var added = new HashSet<int>();
            var proxy = new PostflopDiagramDataProxy { ListCellDataProxies = new List<PostflopDiagramCellDataProxy>() };
            foreach (var groupId in groupIds)
            {
                var cell = new PostflopDiagramCellDataProxy
                {
                    FilterGroupId = groupId,
                    FilterGroup = groupId.GetEntity<FilterGroup>(),
                    ListHitedHandsIds = new List<int>(),
                    ActionProfitsInHands = new List<double>()
                };
                proxy.ListCellDataProxies.Add(cell);

                var hands = HandsIds.Where(x => repository.GetLongId(x.FilterGroupId) == groupId
                                                && (!excludeIfFacedRaiseOrBet || !x.FacedRaiseOrBet)
                                                && (handFilter == null || handFilter(x)));
                if (toSort)
                    hands = hands.OrderByDescending(x => x.HandId);
                foreach (var hand in hands)
                {
                    if (!added.Add(hand.HandId))
                        continue;

                    cell.ListHitedHandsIds.Add(hand.HandId);
                    cell.ActionProfitsInHands.Add(hand.ActionProfit);
                    cell.ActionProfit += hand.ActionProfit;
                    cell.HitedHandsCount++;
                    proxy.TotalHands++;
                }
            }

            return proxy;
        }
    }
}
