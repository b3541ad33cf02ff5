/*
 * Holds the hand-level criteria of a report, serialized with protobuf-net, and tests hands against
 * them. A boolean field constrains only when set, and a nullable field only when non-null. Ranges
 * always bound their value, and position sets constrain only when not None. Hits runs the criteria
 * in turn, returns false at the first miss and leaves the action checks to ActionFilter last, with
 * HitsDatePlayedHour and IsFish serving it. HitsAllHands tells whether every criterion is still
 * open, which lets callers skip filtering altogether.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public partial class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        /// <summary>
        /// Null means any room.
        /// </summary>
        [ProtoMember(1)]
        public Rooms? Room;

        [ProtoMember(2)]
        public Range FishCount;

        [ProtoMember(3)]
        public Range BbAmount;

        [ProtoMember(4)]
        public bool IsZoom;

        [ProtoMember(5)]
        public bool IsCap;

        [ProtoMember(6)]
        public bool IsLimit;

        [ProtoMember(7)]
        public bool IsPotLimit;

        [ProtoMember(8)]
        public Range PlayersInHand;

        [ProtoMember(9)]
        public Range TableSize;

        [ProtoMember(10)]
        public Range InitialStacksize;

        /// <summary>
        /// Null accepts hands with or without a showdown.
        /// </summary>
        [ProtoMember(11)]
        public bool? WentToShowdown;

        /// <summary>
        /// Seat offset from the player to the single fish. Null turns the fish-position check off.
        /// </summary>
        [ProtoMember(12)]
        public int? DistanceToFish;

        [ProtoMember(13)]
        public Range MaxFishVpip;

        [ProtoMember(14)]
        public bool IsNoLimit;

        [ProtoMember(15)]
        public bool IsHoldem;

        [ProtoMember(16)]
        public bool IsOmaha;

        [ProtoMember(17)]
        public Range CurrentSessionLengthMinutes;

        [ProtoMember(18)]
        public PreflopRangeHoldem PreflopRange;

        [ProtoMember(19)]
        public bool WonHand;

        [ProtoMember(20)]
        public bool SomeonePostedBlindsOutOfQueue;

        [ProtoMember(21)]
        public ReportHandDataActionFilter ActionFilter;

        [ProtoMember(22)]
        public Positions PlayerPositions;

        [ProtoMember(23)]
        public Positions PositionsOfFirstRaiser;

        [ProtoMember(24)]
        public bool IsInPositionFlop;

        [ProtoMember(25)]
        public bool IsOutOfPositionFlop;

        [ProtoMember(26)]
        public bool IsRegularTable;

        /// <summary>
        /// Hour-of-day window checked by HitsDatePlayedHour. Zero on both ends means any hour.
        /// </summary>
        [ProtoMember(27)]
        public int DatePlayedHourLeft;

        /// <summary>
        /// IsRequired makes protobuf-net write this value even when it is zero.
        /// </summary>
        [ProtoMember(28, IsRequired = true)]
        public int DatePlayedHourRight;

        [ProtoMember(29)]
        public bool? HasStraddle;

        public static ReportHandDataFilter Default = new ReportHandDataFilter();

        /// <summary>
        /// A new filter lets every hand through, as a new GameType does: the full ranges (up to 9
        /// fish, 2 to 10 players and seats, any stack, big blind, fish VPIP and session length),
        /// any room, position and action.
        /// </summary>
        public ReportHandDataFilter()
        {
            FishCount = new Range(0, 9);
            BbAmount = Range.ZeroToInf;
            PlayersInHand = new Range(2, 10);
            TableSize = new Range(2, 10);
            InitialStacksize = Range.ZeroToInf;
            MaxFishVpip = Range.ZeroTo100;
            CurrentSessionLengthMinutes = Range.ZeroToInf;
            ActionFilter = new ReportHandDataActionFilter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ReportHandData data)
        {
            // && binds tighter than ||, so each pair reads as: a set flag rejects hands that lack
            // that feature.
            if (IsRegularTable && !data.IsRegularTable || IsLimit && !data.IsLimit || IsPotLimit && !data.IsPotLimit)
            {
                return false;
            }

            // No-limit rejects both limit and pot-limit hands, while Holdem below rejects only
            // Omaha hands.
            if (IsNoLimit && (data.IsLimit || data.IsPotLimit))
            {
                return false;
            }

            if (IsHoldem && data.IsOmaha)
            {
                return false;
            }

            if (IsOmaha && !data.IsOmaha)
            {
                return false;
            }

            if (!PlayersInHand.Contains(data.InitialPlayersCount) ||
                !TableSize.Contains(data.TableSize) || 
                !InitialStacksize.Contains((double)data.InitialStackSize / data.BBAmount))
            {
                return false;
            }

            if (HasStraddle != null && data.HasStraddle != HasStraddle.Value)
            {
                return false;
            }

            // None means any position. Otherwise the hand's position must intersect the chosen
            // set.
            if (PlayerPositions != Positions.None && !PlayerPositions.Intersect(data.Position))
            {
                return false;
            }

            if (PositionsOfFirstRaiser != Positions.None)
            {
                // Once raiser positions are chosen, hands with no first raiser fail.
                if (data.PositionOfFirstRaiser == null || !PositionsOfFirstRaiser.Intersect(data.PositionOfFirstRaiser.Value))
                {
                    return false;
                }
            }

            if (IsInPositionFlop && !data.IsInPositionFlop)
            {
                return false;
            }

            if (IsOutOfPositionFlop && !data.IsOutOfPositionFlop)
            {
                return false;
            }

            // The hole-card cell number indexes the preflop range grid. While a range is set,
            // hands with unknown hole cards fail.
            if (PreflopRange != null && (data.HoleCardsCellNmb == null || !PreflopRange.Range[data.HoleCardsCellNmb.Value]))
            {
                return false;
            }

            if (!HitsDatePlayedHour(data.Date))
            {
                return false;
            }

            if (Room != null && data.Room != Room.Value)
            {
                return false;
            }

            if (WentToShowdown != null)
            {
                if (data.WentToSd != WentToShowdown)
                {
                    return false;
                }
            }

            if (!FishCount.Contains(data.FishCount))
            {
                return false;
            }

            // The fish block passes when MaxFishVpip overlaps the full 0 to 100 range, or when the
            // hand has at least one fish and its MaxFishVpip lies in the range; any other hand
            // fails. Under a narrowed VPIP range, a hand with no fish therefore fails.
            // DistanceToFish is checked only inside this block.
            if (MaxFishVpip.Overlaps(Range.ZeroTo100) || data.FishCount > 0 && MaxFishVpip.Contains(data.MaxFishVpip))
            {
                if (DistanceToFish != null)
                {
                    if (!IsFish(data.Position, data.FishPositions, data.InitialPlayersCount, data.FishCount, data.HasStraddle))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            // Big blind is compared in dollars or chips, not as the raw BBAmount used for stack
            // depth.
            if (!BbAmount.Contains(data.BbAmountInDollarsOrChips))
            {
                return false;
            }
            
            if (IsZoom && !data.IsZoom)
            {
                return false;
            }

            if (IsCap)
            {
                if (!data.IsCap)
                {
                    return false;
                }
            }

            if (WonHand && !data.WonHand || SomeonePostedBlindsOutOfQueue && !data.SomeonePostedBlindsOutOfQueue)
            {
                return false;
            }

            // Action criteria come last and decide the result once every other check has passed.
            return ActionFilter.Hits(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsDatePlayedHour(DateTime datePlayed)
        {
            if (DatePlayedHourLeft == 0 && DatePlayedHourRight == 0)
            {
                return true;
            }

            // When left is not above right, the window is a plain inclusive one: 9 to 17 accepts
            // hours 9 through 17, up to 17:59. Otherwise the window wraps past midnight, so 22 to
            // 3 accepts 22, 23, 0, 1, 2 and 3.
            if (DatePlayedHourLeft <= DatePlayedHourRight)
            {
                return DatePlayedHourLeft <= datePlayed.Hour &&
                       datePlayed.Hour <= DatePlayedHourRight;
            }

            if (datePlayed.Hour >= DatePlayedHourLeft)
            {
                return true;
            }

            if (datePlayed.Hour <= DatePlayedHourRight)
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsAllHands()
        {
            // Any set requirement flag means some hands can be rejected.
            if (IsCap || IsLimit || IsZoom || IsRegularTable || IsPotLimit || IsNoLimit || IsHoldem || IsOmaha || WonHand || SomeonePostedBlindsOutOfQueue)
            {
                return false;
            }

            // A fresh filter supplies the open ranges, and each range counts as open when it
            // overlaps them. A preflop range counts as open when it is null or empty.
            var t = new ReportHandDataFilter();
            if (!ActionFilter.HitsAllHands() ||
                IsInPositionFlop || IsOutOfPositionFlop || Room != null ||
                PlayerPositions != Positions.None || !FishCount.Overlaps(t.FishCount) ||
                !BbAmount.Overlaps(t.BbAmount) || !PlayersInHand.Overlaps(t.PlayersInHand) ||
                !TableSize.Overlaps(t.TableSize) || !InitialStacksize.Overlaps(t.InitialStacksize) ||
                DistanceToFish != null || !MaxFishVpip.Overlaps(t.MaxFishVpip) || WentToShowdown != null ||
                !CurrentSessionLengthMinutes.Overlaps(t.CurrentSessionLengthMinutes) ||
                PreflopRange != null && !PreflopRange.IsEmpty || PositionsOfFirstRaiser != Positions.None ||
                DatePlayedHourRight != 0 || DatePlayedHourLeft != 0 || HasStraddle != null)
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsFish(Positions player, Positions fish, int players, int count, bool hasStraddle)
        {
            // Matching a fish position needs a known fish position and exactly one fish in the
            // hand.
            if (fish == Positions.None)
            {
                return false;
            }

            if (count != 1)
            {
                return false;
            }

            // The offset may reach at most half the starting players, rounded down: with 6 players
            // -3 to 3 is allowed, and with 5 players -2 to 2. DistanceToFish is non-null here
            // because Hits calls this method only after checking it.
            if (Math.Abs(DistanceToFish.Value) > players / 2)
            {
                return false;
            }

            // GetPositionShifted maps the player's position using the offset, player count and
            // straddle. The hand passes when the result shares a flag with the fish positions.
            return (fish & player.GetPositionShifted(DistanceToFish.Value, players, hasStraddle)) > Positions.None;
        }
    }
}
