/*
 * Keeps statistics per bet-sizing option, one CasesOppsNextData entry per small Id, in an array
 * that grows one slot at a time and is searched linearly by Id. Increment and
 * GetOrCreateCaseOppNextData add entries on demand. AddData merges another set into this one, and
 * Clone is built on top of AddData. The read methods GetCaseOpp, GetStatValue, GetCaseOppNextData
 * and GetNexHerosAction never add entries. Instead they fall back to an empty CasesOpps or to null
 * when Datas is null or the Id is absent.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class BetSizingDataSet : ICloneable<BetSizingDataSet>
    {
        /// <summary>
        /// Datas is null until the first write, and its entries are unordered. The paths in this
        /// class check by Id before appending, so each Id appears once.
        /// </summary>
        [ProtoMember(1)]
        public CasesOppsNextData[] Datas;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet AddData(BetSizingDataSet data)
        {
            // A null incoming Datas leaves this set unchanged.
            if (data.Datas != null)
            {
                // When this set is empty, it takes a clone of every incoming entry, so the two
                // sets do not share entry objects.
                if (Datas == null)
                    Datas =
                        data.Datas.Select(x => x.Clone()).ToArray();
                else
                {
                    for (int i = 0; i < data.Datas.Length; i++)
                    {
                        var otherCasesOppsNextData = data.Datas[i];
                        // An Id missing here is appended as a clone; otherwise the incoming counts
                        // are merged into the existing entry.
                        var casesOppsNextData = Datas.FirstOrDefault(x => x.Id == otherCasesOppsNextData.Id);
                        if (casesOppsNextData == null)
                        {
                            // The array grows by exactly one slot, so each appended entry copies
                            // the whole array.
                            resizeDatasArray(Datas.Length + 1);
                            Datas[Datas.Length - 1] = otherCasesOppsNextData.Clone();
                        }
                        else
                            casesOppsNextData
                                .AddData(otherCasesOppsNextData);
                    }
                }
            }

            // Returning this lets Clone chain AddData onto a fresh set.
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CasesOppsNextData GetOrCreateCaseOppNextData(int id)
        {
            // Ids above 63 throw; an accepted id is stored as a byte in the new entry.
            if (id > 63)
                throw new ArgumentException("bet sizing id can't be > 63");

            CasesOppsNextData caseOppsNextData;
            // The first entry creates a one-element array rather than resizing.
            if (Datas == null)
            {
                Datas = new CasesOppsNextData[1];
                Datas[0] = new CasesOppsNextData {Id = (byte) id};
                caseOppsNextData = Datas[0];
                return caseOppsNextData;
            }

            caseOppsNextData = Datas.FirstOrDefault(x => x.Id == id);
            if (caseOppsNextData == null)
            {
                resizeDatasArray(Datas.Length + 1);
                caseOppsNextData = new CasesOppsNextData {Id = (byte) id};
                Datas[Datas.Length - 1] = caseOppsNextData;
            }

            return caseOppsNextData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CasesOpps GetCaseOpp(int id)
        {
            // A null Datas or an unknown Id yields an empty CasesOpps instead of null.
            var caseOppsNextData = Datas?.FirstOrDefault(x => x.Id == id);

            return caseOppsNextData?.CaseOpps ?? new CasesOpps();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(int id, bool hitCase, bool hitOpp, ActionTypes hitedActionType,
            ActionInHand nextHerosAction, double actionProfit)
        {
            // Without an opportunity nothing is recorded, and no entry is created for this id.
            if (!hitOpp)
                return;

            var caseOppsNextData = GetOrCreateCaseOppNextData(id);

            // Example: with hitCase false and hitOpp true, only Opps rises by 1; with hitCase
            // true, Cases and Opps each rise by 1 and actionProfit is added.
            caseOppsNextData.CaseOpps.Cases += hitCase ? 1 : 0;
            caseOppsNextData.CaseOpps.Opps++;
            if (hitCase)
                caseOppsNextData.ActionProfit += actionProfit;

            // The next-action table changes only when the case hit, the action type is known and a
            // next hero action is given.
            if (hitCase && hitedActionType != ActionTypes.Unknown && nextHerosAction != null)
            {
                //обновить то действие, которое выполнил герой, со значением case 1

                caseOppsNextData.GetOrCreateNextAction().Increment(nextHerosAction.Type, true, true);

                //обновить все остальные действия согласно таблице update_NextActionStat.png, со значением opp 1 и руст рейза в зависимости от того, был ли герою открыт руст или нет

                foreach (var analogActionTypes in nextHerosAction.Type.GetAnalogActionTypes())
                {
                    // The Raise analog is counted as an opportunity only when a raise was possible
                    // for the hero.
                    if (analogActionTypes == ActionTypes.Raise)
                    {
                        if (!nextHerosAction.IsRaisePossible)
                            continue;
                    }

                    caseOppsNextData.GetOrCreateNextAction().Increment(analogActionTypes, false, true);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void resizeDatasArray(int newLength)
        {
            // Existing references are copied and the new last slot stays null, so callers must
            // fill it right after resizing.
            var newDatas = new CasesOppsNextData[newLength];
            for (int i = 0; i < Datas.Length; i++)
                newDatas[i] = Datas[i];

            Datas = newDatas;
        }

        /// <summary>
        ///     Следующие действия героя
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData GetNexHerosAction(int id)
        {
            // Returns null for a null Datas or an unknown Id.
            var caseOppsNextData = Datas?.FirstOrDefault(x => x.Id == id);
            if (caseOppsNextData == null)
                return null;

            return caseOppsNextData.NextHerosAction;
        }

        /// <summary>
        ///     Получить стат
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatValue GetStatValue(int betSizingOptionShortId)
        {
            var caseOpp = GetCaseOpp(betSizingOptionShortId);
            // An unknown id reaches the helper with the counts of a freshly constructed, empty
            // CasesOpps.
            return DataView.StatValueHelper.GetStatValue(caseOpp.Cases, caseOpp.Opps);
        }

        /// <summary>
        ///     Получить CasesOppsNextActionStat
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CasesOppsNextData GetCaseOppNextData(int shortBetSizingId)
        {
            // Unlike GetOrCreateCaseOppNextData, this method never adds an entry.
            if (Datas != null)
            {
                var first = Datas.FirstOrDefault(x => x.Id == shortBetSizingId);

                return first;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet Clone()
        {
            // Because the copy is built by merging into an empty set, it holds clones of each
            // entry rather than shared ones.
            return new BetSizingDataSet().AddData(this);
        }
    }
}
