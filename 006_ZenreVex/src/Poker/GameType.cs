/*
 * Describes a kind of game as a filter of flags, numeric ranges and an optional room, serialized
 * with protobuf-net. Equals compares every member. IsSubtypeOf checks that this filter is at least
 * as narrow as another, so each condition the other sets must also hold here. Hits tests one
 * parsed hand against the filter. In both checks, an unset flag, a full range or a null room
 * imposes nothing.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public class GameType : IEquatable<GameType>
    {
        /// <summary>
        /// The numbers are wire tags, so changing one breaks reading data already written;
        /// IsRequired makes the value be written even when it equals the default.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool IsHoldem { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(2, IsRequired = true)]
        public bool IsOmaha { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(3, IsRequired = true)]
        public bool IsNoLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(4, IsRequired = true)]
        public bool IsPotLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(5, IsRequired = true)]
        public bool IsLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(6, IsRequired = true)]
        public bool IsCash { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(7, IsRequired = true)]
        public bool IsTourney { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(9, IsRequired = true)]
        public bool IsZoom { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(10, IsRequired = true)]
        public bool IsCap { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(11, IsRequired = true)]
        public Range PlayersInHandRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(12, IsRequired = true)]
        public Range BBAmountRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(13, IsRequired = true)]
        public bool IsNoLimitOrPotLimit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(14, IsRequired = true)]
        public Range TableSizeRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [ProtoMember(15, IsRequired = true)]
        public bool HasStraddlePoster;

        [ProtoMember(16, IsRequired = true)]
        public Range AnteRange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Not required: null means any room, and then neither IsSubtypeOf nor Hits checks rooms.
        /// </summary>
        [ProtoMember(17)]
        public Rooms? Room;

        /// <summary>
        /// A new kind is Hold'em no-limit or pot-limit cash, and its ranges are the full ones that
        /// let any hand through: 2 to 10 players and seats, any big blind and any ante.
        /// </summary>
        public GameType()
        {
            IsHoldem = true;
            IsCash = true;
            IsNoLimitOrPotLimit = true;
            PlayersInHandRange = new Range(2, 10);
            TableSizeRange = new Range(2, 10);
            BBAmountRange = new Range(0, double.PositiveInfinity);
            AnteRange = new Range(0, double.PositiveInfinity);
        }

        /// <summary>
        /// Returns a new instance on each call, so callers may change it without affecting others;
        /// all its flags are false and its ranges stay the full ones.
        /// </summary>
        public static GameType Empty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new GameType { IsHoldem = false, IsCash = false, IsNoLimitOrPotLimit = false };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(GameType other)
        {
            // Every flag, range, room and straddle setting must match; other must not be null, and
            // two null rooms count as equal.
            if (this.IsCash == other.IsCash && this.IsTourney == other.IsTourney && this.PlayersInHandRange.Equals(other.PlayersInHandRange) && this.TableSizeRange.Equals(other.TableSizeRange)
                && this.IsHoldem == other.IsHoldem && this.IsOmaha == other.IsOmaha && this.IsCap == other.IsCap && this.IsNoLimit == other.IsNoLimit && this.IsPotLimit == other.IsPotLimit && this.IsLimit == other.IsLimit  && this.IsZoom == other.IsZoom && this.BBAmountRange.Equals(other.BBAmountRange) && this.HasStraddlePoster == other.HasStraddlePoster && this.AnteRange.Equals(other.AnteRange) && this.Room == other.Room
                && this.IsNoLimitOrPotLimit == other.IsNoLimitOrPotLimit)
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSubtypeOf(GameType other)
        {
            bool hasStraddlePoster;
            
            // A room on this with none on other still passes, since only other narrows.
            if (other.Room.HasValue && this.Room != other.Room)
                return false;

            // A no-limit-or-pot-limit requirement on other is met by this having either that flag
            // or plain no-limit.
            if (other.IsNoLimitOrPotLimit && !this.IsNoLimitOrPotLimit && !this.IsNoLimit)
                return false;
            
            // From here each check keeps the same rule: a flag set on other must also be set on
            // this, while flags set only on this are allowed.
            if(other.IsNoLimit && !this.IsNoLimit || other.IsLimit && !this.IsLimit)
                return false;
            
            if (other.IsCash && !this.IsCash)
                return false;
            
            if (other.IsTourney && !this.IsTourney)
                return false;

            if(other.IsCap && !this.IsCap)
                return false;

            if (other.IsHoldem && !this.IsHoldem)
                return false;
            
            if (other.IsOmaha && !this.IsOmaha)
                return false;
            
            if(other.IsPotLimit && !this.IsPotLimit)
                return false;
            
            if(other.IsZoom && !this.IsZoom)
                return false;
            
            // A straddle requirement on other needs one here; when other does not ask for it, the
            // check passes whatever this holds.
            if (other.HasStraddlePoster)
            {
                hasStraddlePoster = this.HasStraddlePoster;
            }
            else
            {
                hasStraddlePoster = true;
            }
            
            if (!hasStraddlePoster)
                return false;
            
            // Full default ranges on other accept anything. Otherwise other's range must contain
            // this one within 0.00001, so an other BB range of 0.5 to 2 accepts this 1 to 1 but
            // not 1 to 3.
            if (!other.PlayersInHandRange.IsFrom2To10 && !other.PlayersInHandRange.Contains(this.PlayersInHandRange, 0.00001))
                return false;
                                
            if (!other.TableSizeRange.IsFrom2To10 && !other.TableSizeRange.Contains(this.TableSizeRange, 0.00001))
                return false;
            
            if (!other.BBAmountRange.IsZeroToInf && !other.BBAmountRange.Contains(this.BBAmountRange, 0.00001))
                return false;
            
            if (!other.AnteRange.IsZeroToInf && !other.AnteRange.Contains(this.AnteRange, 0.00001))
                return false;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ParseAndProcess.Hand hand)
        {
            // Each clause rejects one mismatch, and some are one-sided: IsCash only rejects
            // tourney hands and IsHoldem only rejects Omaha hands, so neither needs a positive
            // flag on the hand. No-limit rejects limit and pot-limit hands, while the combined
            // flag rejects a hand that is not pot-limit and is limit or capped, so a capped
            // no-limit hand fails it. Ante is compared in big blinds, and players as
            // hand.Players.Count.
            if ((this.IsTourney && !hand.IsTourney) || (this.IsCash && hand.IsTourney)
                || (this.IsHoldem && hand.IsOmaha) || (this.IsOmaha && !hand.IsOmaha)
                || (this.HasStraddlePoster && !hand.HasStraddle) || (!this.BBAmountRange.Contains(hand.BBAmount, 0.00001) || !this.AnteRange.Contains(hand.AnteInBb, 0.00001))
                || !this.PlayersInHandRange.Contains(hand.Players.Count, 0.00001) || !this.TableSizeRange.Contains(hand.TableSize, 0.00001)
                || (this.IsCap && !hand.IsCap) || (this.IsZoom && !hand.IsZoom)
                || (this.IsNoLimit && (hand.IsLimit || hand.IsPotLimit)) || (this.IsPotLimit && !hand.IsPotLimit)
                || (this.IsLimit && !hand.IsLimit)
                || (this.IsNoLimitOrPotLimit && !hand.IsPotLimit && (hand.IsLimit || hand.IsCap)))
            {
                return false;
            }

            // The room is checked last and only when set; it must then equal the hand's room
            // exactly.
            if (this.Room.HasValue)
                return hand.Room == this.Room.Value;

            return true;
        }
    }
}
