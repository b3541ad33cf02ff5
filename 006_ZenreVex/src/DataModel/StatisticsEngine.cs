/*
 * Small statistics helpers that share no state. A comparer orders tournament summaries, and two
 * types hold per-cell and per-range preflop hand counts. A hero-tagged cases-versus-opportunities
 * counter rejects more cases than opportunities, and two containers hold action profits and their
 * running average. StatVsHeroData and ActionProfitHandCount are changed in place by their
 * Increment methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker.Entities;
using Boolean = System.Boolean;
using NicknameRoom = ZenreVex.Poker.NicknameRoom;

namespace ZenreVex.DataModel
{
    public class PlayerTournamentSummaryComparer : IComparer<PlayerTournamentSummary>
    {
        public int Compare(PlayerTournamentSummary x, PlayerTournamentSummary y)
        {
            if (ReferenceEquals(null, x))
            {
                throw new ArgumentNullException(nameof(x));
            }

            if (ReferenceEquals(null, y))
            {
                throw new ArgumentNullException(nameof(y));
            }

            // Earlier start dates sort first. Tournament id breaks ties, so two summaries compare
            // equal only when both fields match. A null argument throws instead of sorting first.
            if (x.DateStart != y.DateStart)
            {
                return x.DateStart.CompareTo(y.DateStart);
            }

            return x.TournamentId.CompareTo(y.TournamentId);
        }
    }

    public class PreflopCellHandsCountInfo
    {
        public bool HasHands => HandsCount > 0;
        public int HandsCount;
        public double WeightedHandsCount { get; }
        public PreflopRangeCellHoldem Cell;

        public override string ToString()
        {
            return $"{Cell}: {HandsCount}";
        }
    }

    public class PreflopRangeHandsCountInfo
    {
        public List<PreflopCellHandsCountInfo> Cells;
        public bool IsEmpty { get; }
        public double AverageWeightedCellCount { get; }

        public PreflopRangeHandsCountInfo(List<PreflopCellHandsCountInfo> cells)
        {
            Cells = cells;
            // Only cells with hands add to the sum, but the divisor counts every cell, empty ones
            // included. An empty list gives 0/0, which is NaN.
            AverageWeightedCellCount = cells.Where(x => x.HasHands).Sum(x => x.WeightedHandsCount) / cells.Count;
            // True for an empty list as well, since All over no elements is true.
            IsEmpty = cells.All(x => x.HasHands == false);
        }
    }

    [ProtoBuf.ProtoContract]
    public class StatVsHeroData
    {
        [ProtoBuf.ProtoMember(1)]
        public byte HeroId;
        [ProtoBuf.ProtoMember(2)]
        public int Cases;
        [ProtoBuf.ProtoMember(3)]
        public int Opps;

        public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opps);

        public void Increment(StatVsHeroData other)
        {
            Cases += other.Cases;
            Opps += other.Opps;

            // The check runs after adding, so when it throws the fields keep the new sums. For
            // example, Cases 3 and Opps 4 plus (2, 0) leaves 5 and 4, and then it throws.
            if (Cases > Opps)
            {
                throw new InvalidOperationException(
                    $"Cases = {Cases} can't be greater than Opps = {Opps}");
            }
        }

        public void Increment(int cases, int opps)
        {
            Cases += cases;
            Opps += opps;

            if (Cases > Opps)
            {
                throw new InvalidOperationException(
                    $"Cases = {Cases} can't be greater than Opps = {Opps}");
            }
        }

        public StatVsHeroData Clone()
        {
            // The clone is a new instance with all three fields copied, so incrementing it leaves
            // the source unchanged.
            return new StatVsHeroData { HeroId = this.HeroId, Cases = this.Cases, Opps = this.Opps };
        }
    }

    public class ActionProfitData
    {
        public double ActionProfit;
        public double Dispersion;
        public List<double> ProfitByHands;
    }

    public class ActionProfitHandCount
    {
        public double TotalActionProfit;
        public int HandsCount;

        /// <summary>
        /// With HandsCount 0 this double division gives NaN, or an infinity when the total is not
        /// zero.
        /// </summary>
        public double ActionProfitAverage => TotalActionProfit / HandsCount;

        public ActionProfitHandCount Increment(double actionProfit)
        {
            TotalActionProfit += actionProfit;
            HandsCount++;
            // It returns this so calls can be chained or used inside an aggregate.
            return this;
        }
    }
}
