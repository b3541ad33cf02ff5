using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayerTournamentSummary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerTournamentSummary Clone()
        {
            // All nine properties are value types, so the copy shares no state with this object.
            return new PlayerTournamentSummary
            {
                TournamentId = TournamentId,
                Place = Place,
                Prize = Prize,
                RebuysCount = RebuysCount,
                DateStart = DateStart,
                DateEnd = DateEnd,
                HandsCount = HandsCount,
                ReceivedDataFromSummary = ReceivedDataFromSummary,
                Bounties = Bounties
            };
        }

        [ProtoMember(1)]
        public long TournamentId { get; set; }

        [ProtoMember(2)]
        public int Place { get; set; }

        [ProtoMember(3)]
        public float Prize { get; set; }

        [ProtoMember(4)]
        public float Bounties { get; set; }

        [ProtoMember(5)]
        public short RebuysCount { get; set; }

        [ProtoMember(6)]
        public DateTime DateStart { get; set; }

        [ProtoMember(7)]
        public DateTime DateEnd { get; set; }

        [ProtoMember(8)]
        public short HandsCount { get; set; }

        [ProtoMember(9)]
        public bool ReceivedDataFromSummary { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? NetWon(TournamentInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            if (info.BuyIn.HasValue == false)
            {
                return null;
            }

            // Prize is widened from float to double. Bounties are not part of the net result.
            double result = Prize - info.BuyIn.Value;
            double? rebuysTotal = RebuysCount * info.RebuyAmount;
            // Example: Prize 50, BuyIn 10 and 2 rebuys of 5 give 50 - 10 - 10 = 30.
            double? x = result - rebuysTotal;
            return x;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? NetWonInDollar(TournamentInfo info)
        {
            // info must be non-null, because Currency is read here before NetWon runs its own null
            // check.
            if (info.Currency == Currencies.Dollar)
            {
                // convertation from dollar to dollar is not a good idea
                // because dollar cource can change and then netwon get changed
                return NetWon(info);
            }

            if (info.BuyIn.HasValue == false)
            {
                return null;
            }

            // The net result is computed in the tournament currency first and then converted.
            return NetWon(info).Value.ToDollar(info.Currency);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? TotalMoneyInvested(TournamentInfo info)
        {
            if (info.BuyIn.HasValue == false)
            {
                return null;
            }

            double? buyIn = info.BuyIn;
            double? rebuysTotal = RebuysCount * info.RebuyAmount;
            // Example: BuyIn 10 plus 2 rebuys of 5 gives 20.
            double? x = buyIn + rebuysTotal;
            return x;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? TotalMoneyInvestedInDollar(TournamentInfo info)
        {
            if (info.BuyIn.HasValue == false)
            {
                return null;
            }

            return TotalMoneyInvested(info).Value.ToDollar(info.Currency);
        }

        /// <summary>
        /// Plus all properties, except TournamentId, if they different then exception throwing
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PlayerTournamentSummary summary)
        {
            if (summary.TournamentId != TournamentId)
            {
                throw new InvalidOperationException($"Trying to union two PlayerTournamentSummary with different TournamentId : {TournamentId}, {summary.TournamentId}");
            }

            // Place is summed like the other counters; it is not kept as a best or worst place.
            RebuysCount += summary.RebuysCount;

            // The merged span runs from the earlier start to the later end of the two summaries.
            DateStart = DateTimeHelper.Min(DateStart, summary.DateStart);
            DateEnd = DateTimeHelper.Max(DateEnd, summary.DateEnd);

            Prize += summary.Prize;
            Place += summary.Place;
            HandsCount += summary.HandsCount;
            Bounties += summary.Bounties;
        }

        public TimeSpan Duration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An end at or before the start, such as a default DateTime end, gives zero rather
                // than a negative span.
                if (DateEnd <= DateStart)
                {
                    return TimeSpan.Zero;
                }

                return DateEnd - DateStart;
            }
        }
    }   
}
