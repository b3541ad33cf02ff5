/*
 * Collects hands into per-filter-group cells and serves them back per requested group. AddHand
 * files a hand under each group it hit, creating cells on demand. GetDataForGroups builds a proxy
 * that gives each hand to only one requested group, and GetGroupId maps a hand back to a group.
 * ListPostflopDiagramCellData must be set before any of these methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PostflopDiagramData
    {
        [ProtoMember(1)]
        public List<PostflopDiagramCellData> ListPostflopDiagramCellData { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(2)]
        public int TotalHands { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            return TotalHands == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHand(int handId, IEnumerable<int> listHitedGroups, bool insert)
        {
            using (var enumerator = listHitedGroups.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var groupId = enumerator.Current;
                    // A cell is created only when none exists for the group, so group ids stay
                    // unique and SingleOrDefault finds at most one match.
                    var cellData = ListPostflopDiagramCellData.SingleOrDefault(d => d.FilterGroupId == groupId);
                    if (cellData == null)
                    {
                        cellData = new PostflopDiagramCellData { FilterGroupId = groupId, ListAvailableHandsId = new List<int>() };
                        ListPostflopDiagramCellData.Add(cellData);
                    }

                    // The count rises before the duplicate check. If handId is already in this
                    // cell, the method returns with this group's HandsCount raised, later groups
                    // skipped and TotalHands unchanged. An empty group list still adds one to
                    // TotalHands.
                    cellData.HandsCount++;

                    if (!cellData.ListAvailableHandsId.Contains(handId))
                    {
                        if (insert)
                            cellData.ListAvailableHandsId.Insert(0, handId);
                        else
                            cellData.ListAvailableHandsId.Add(handId);
                    }
                    else
                        return;
                }
            }

            TotalHands++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataProxy GetDataForGroups(IEnumerable<int> listGroups)
        {
            var listAddedHands = new List<int>();
            var data = new PostflopDiagramDataProxy();
            foreach (var groupId in listGroups)
            {
                var proxy = new PostflopDiagramCellDataProxy
                {
                    FilterGroupId = groupId
                };

                data.ListCellDataProxies.Add(proxy);

                var cellData = ListPostflopDiagramCellData.SingleOrDefault(d => d.FilterGroupId == groupId);
                if (cellData != null)
                {
                    // A hand goes only to the first requested group that holds it. With groups [3,
                    // 5], cell 3 holding {10, 11} and cell 5 holding {11, 12}, proxy 3 gets 10 and
                    // 11, proxy 5 gets 12, and TotalHands is 3. Requested groups without a cell
                    // still get an empty proxy.
                    foreach (var handId in cellData.ListAvailableHandsId.Where(id => !listAddedHands.Contains(id)))
                    {
                        listAddedHands.Add(handId);
                        proxy.ListHitedHandsIds.Add(handId);
                        proxy.HitedHandsCount++;
                        data.TotalHands++;
                    }
                }
            }

            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetGroupId(int handId)
        {
            var findId = handId;
            // Takes the first cell in list order that holds the hand, and returns 0 when no cell
            // does.
            var cellData = ListPostflopDiagramCellData.FirstOrDefault(x => x.ListAvailableHandsId.Contains(findId));
            if (cellData == null)
                return 0;

            return cellData.FilterGroupId;
        }
    }
}
