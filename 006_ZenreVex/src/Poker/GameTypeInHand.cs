/*
 * Describes a poker game format as a protobuf-serializable record: variant, betting structure,
 * cash or tournament, zoom, cap, seat and player counts, big blind, buy-in and straddle. It can
 * also match that format against parsed hands or table title data. FromHand builds a record from a
 * hand and derives the mutually exclusive flags from the hand's own flags. Equals compares two
 * records using a 0.000001 tolerance on amounts. The two Hits overloads test whether a hand or a
 * table title fits the record; a near-zero big blind acts as a wildcard in both.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public class GameTypeInHand : IEquatable<GameTypeInHand>
    {
        /// <summary>
        /// Protobuf field numbers identify each member on the wire, so renumbering breaks
        /// previously serialized data. IsRequired makes protobuf-net always write IsHoldem, even
        /// when it is false.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool IsHoldem;

        [ProtoMember(2)]
        public bool IsOmaha;

        [ProtoMember(3)]
        public bool IsNoLimit;

        [ProtoMember(4)]
        public bool IsPotLimit;

        [ProtoMember(5)]
        public bool IsLimit;

        [ProtoMember(6)]
        public bool IsCash;

        [ProtoMember(7)]
        public bool IsTourney;

        [ProtoMember(8)]
        public bool IsZoom;

        [ProtoMember(9)]
        public bool IsCap;

        [ProtoMember(10)]
        public int PlayersInHand;

        [ProtoMember(11)]
        public int TableSize;

        [ProtoMember(12)]
        public double BBAmount;

        [ProtoMember(13)]
        public double? BuyIn;

        [ProtoMember(14)]
        public double? Straddle;

        public bool HasStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                double? straddle = Straddle;
                // Lifted nullable comparison: a null Straddle compares false, so this is true only
                // for a value above 0.001. For example, 0.0005 gives false.
                if (straddle > 0.001)
                    return Straddle.HasValue;

                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameTypeInHand FromHand(ParseAndProcess.Hand hand)
        {
            // Holdem, no-limit and cash are not read from the hand. They are derived as the
            // negation of Omaha, of pot-limit-or-limit, and of tourney. Straddle stays null unless
            // the hand reports one. PlayersInHand takes the hand's active player count.
            var result = new GameTypeInHand()
            {
                BBAmount = hand.BBAmount,
                BuyIn = hand.TournamentInfo?.BuyIn,
                IsCap = hand.IsCap,
                IsCash = !hand.IsTourney,
                TableSize = hand.TableSize,
                IsLimit = hand.IsLimit,
                IsTourney = hand.IsTourney,
                IsOmaha = hand.IsOmaha,
                IsZoom = hand.IsZoom,
                IsPotLimit = hand.IsPotLimit,
                IsHoldem = !hand.IsOmaha,
                IsNoLimit = !hand.IsPotLimit && !hand.IsLimit,
                PlayersInHand = hand.ActivePlayersCount,
                Straddle = hand.HasStraddle
                    ? (double?)hand.Straddle
                    : null
            };

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(GameTypeInHand other)
        {
            // TableSize, IsCash and IsTourney are not compared, so records that differ only in
            // those fields count as equal.
            if (IsHoldem != other.IsHoldem ||
                IsOmaha != other.IsOmaha ||
                IsNoLimit != other.IsNoLimit ||
                IsPotLimit != other.IsPotLimit ||
                IsLimit != other.IsLimit ||
                IsZoom != other.IsZoom ||
                IsCap != other.IsCap ||
                PlayersInHand != other.PlayersInHand ||
                !BBAmount.IsAlmostEqual(other.BBAmount, 0.000001) ||
                !BuyIn.IsAlmostEqual(other.BuyIn, 0.000001) ||
                !Straddle.IsAlmostEqual(other.Straddle, 0.000001))
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ParseAndProcess.Hand hand)
        {
            // A near-zero BBAmount matches any blind. A null BuyIn counts as 0 and is compared
            // with BuyInWithRake, and a hand without tournament info also gives 0. Example: BuyIn
            // null against a cash hand gives 0 vs 0, so it matches. A zero BuyIn also matches any
            // Points-currency tournament. The straddle is checked only when this record has one.
            // The player count is compared with hand.Players.Count rather than the active count.
            if (TableSize == hand.TableSize &&
                (BBAmount.IsAlmostZero() ||
                 BBAmount.IsAlmostEqual(hand.BBAmount, 0.000001)) &&
                ((BuyIn ?? 0).IsAlmostEqual(hand.TournamentInfo?.BuyInWithRake ?? 0, 0.000001) ||
                 ((BuyIn ?? 0).IsAlmostZero() &&
                  hand.TournamentInfo?.Currency == Currencies.Points)) &&
                (!HasStraddle ||
                 (hand.HasStraddle &&
                  hand.Straddle.IsAlmostEqual(Straddle.Value, 0.000001))) &&
                IsHoldem == !hand.IsOmaha &&
                IsOmaha == hand.IsOmaha &&
                IsNoLimit == (!hand.IsLimit && !hand.IsPotLimit) &&
                IsPotLimit == hand.IsPotLimit &&
                IsLimit == hand.IsLimit &&
                IsCash == !hand.IsTourney &&
                IsTourney == hand.IsTourney &&
                IsZoom == hand.IsZoom &&
                IsCap == hand.IsCap &&
                PlayersInHand == hand.Players.Count)
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ClientServerCommon.TableTitleData data)
        {
            // Table titles are compared only on variant, betting structure, cash or tourney, cap,
            // big blind and buy-in. Table size, zoom, player count and straddle are not checked. A
            // null BuyIn matches any BuyinInCents.
            if (IsHoldem == data.IsHoldem &&
                IsOmaha == data.IsOmaha &&
                IsNoLimit == (!data.IsLimit && !data.IsPotLimit) &&
                IsPotLimit == data.IsPotLimit &&
                IsLimit == data.IsLimit &&
                IsCash == !data.IsTourney &&
                IsTourney == data.IsTourney &&
                (IsCap == data.IsCap) &&
                (BBAmount.IsAlmostZero() ||
                 BBAmount.IsAlmostEqual(data.BBAmount, 0.000001)) &&
                (!BuyIn.HasValue ||
                 BuyIn.IsAlmostEqual(data.BuyinInCents, 0.000001)))
            {
                return true;
            }

            return false;
        }
    }
}
