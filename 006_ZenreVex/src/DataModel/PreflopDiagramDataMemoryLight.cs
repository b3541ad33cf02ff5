using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands behind a preflop range diagram, one PreflopCellHandData per hand and bet sizing,
    /// with how often a raise and a call were made out of how often they were possible.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight : ICloneable<PreflopDiagramDataMemoryLight>
    {
        [ProtoMember(1)]
        public List<PreflopCellHandData> PreflopCellDatas = new List<PreflopCellHandData>();

        [ProtoMember(2)]
        public CasesOpps RaiseStat = new CasesOpps();

        [ProtoMember(3)]
        public CasesOpps CallStat = new CasesOpps();

        public bool IsEmpty()
        {
            return PreflopCellDatas.Count == 0;
        }

        /// <summary>
        /// A hand already stored under the same bet sizing is added again only when duplicates
        /// are allowed; insert puts the hand at the front.
        /// </summary>
        public void AddHand(PocketCardsHoldem cards, int handId, bool insert, bool isVsHero, ushort dateHash, bool isRaise, int betSizingId,
            double actionProfit, bool facedRaiseOrBet, byte heroId, bool allowDuplicates)
        {
            if (!allowDuplicates && PreflopCellDatas.Any(x => x.HandId == handId && x.BetSizingId == betSizingId))
                return;

            var data = new PreflopCellHandData(cards.GetPreflopCellNmb(), handId, isVsHero, dateHash, isRaise, betSizingId, actionProfit, facedRaiseOrBet, heroId);
            if (insert)
                PreflopCellDatas.Insert(0, data);
            else
                PreflopCellDatas.Add(data);
        }

        public void IncrementRaiseStat(bool hitCase, bool hitOpp)
        {
            RaiseStat.Cases += hitCase ? 1 : 0;
            RaiseStat.Opps += hitOpp ? 1 : 0;
        }

        public void IncrementCallStat(bool hitCase, bool hitOpp)
        {
            CallStat.Cases += hitCase ? 1 : 0;
            CallStat.Opps += hitOpp ? 1 : 0;
        }

        public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight data)
        {
            PreflopCellDatas.AddRange(data.PreflopCellDatas);
            RaiseStat.Cases += data.RaiseStat.Cases;
            RaiseStat.Opps += data.RaiseStat.Opps;
            CallStat.Cases += data.CallStat.Cases;
            CallStat.Opps += data.CallStat.Opps;
            return this;
        }

        /// <summary>
        /// The hands by cell, raises and calls apart: only cells set in range (all without one),
        /// without the hands that faced a raise or bet when excludeIfFacedRaiseOrBet, only the
        /// hero's (heroId; 0: any hero), newest first when toSort, each hand once per cell list
        /// when distinctHands (a hand stored under several bet sizings). isRangeResearch and
        /// maxNopTypes are taken in the callers' form and not read.
        /// </summary>
        public PreflopDiagramDataProxy GetDataProxy(bool isRangeResearch, int maxNopTypes, bool toSort, bool[] range, bool excludeIfFacedRaiseOrBet, bool distinctHands, int heroId)
        {
            var proxy = new PreflopDiagramDataProxy();
            IEnumerable<PreflopCellHandData> hands = PreflopCellDatas.Where(x => (range == null || range[x.CellNmb])
                                                                             && (!excludeIfFacedRaiseOrBet || !x.FacedRaiseOrBet)
                                                                             && (heroId == 0 || x.HeroId == heroId));
            if (toSort)
                hands = hands.OrderByDescending(x => x.HandId);

            foreach (var hand in hands)
            {
                var cells = hand.StoresRaisedHand ? proxy.RaiseHands : proxy.CallHands;
                if (distinctHands && cells.TryGetValue(hand.CellNmb, out var listed) && listed.Contains(hand.HandId))
                    continue;
                cells.AddOrAddToList(hand.CellNmb, hand.HandId);
            }

            return proxy;
        }

        /// <summary>
        /// The ids of the diagram's hands, each once: the raised hands (isRaise true), the called
        /// ones (false) or all (null).
        /// </summary>
        public IEnumerable<int> GetHandsIdsAll(bool? isRaise)
        {
            return PreflopCellDatas.Where(x => isRaise == null || x.StoresRaisedHand == isRaise.Value).Select(x => x.HandId).Distinct();
        }

        public PreflopDiagramDataMemoryLight Clone()
        {
            return new PreflopDiagramDataMemoryLight().AddData(this);
        }
    }
}
