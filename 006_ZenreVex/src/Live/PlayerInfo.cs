/*
 * Describes one seated player's setup for a hand: seat, nickname, position, dealer flag, starting
 * stack, which blinds or straddle were posted and whether the player is the hero. It converts to
 * the parse-layer PlayerInHand and back, and to PlayerSeatInfoLive, by copying fields one to one,
 * and Clone makes a field-by-field copy. Two notions of identity coexist: IsSame compares only the
 * seat number, while Equals and GetHashCode compare every field. So the same seat with a different
 * starting stack counts as the same player but not as an equal object.
 */
#region

using System;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JalriVo;

#endregion

namespace ZenreVex.Live
{
    /// <summary>
    /// All fields are public and mutable, and every one of them feeds GetHashCode, so changing a
    /// field after the object is stored as a key in a hash-based collection leaves it under a stale
    /// hash where lookups no longer find it.
    /// </summary>
    public class PlayerInfo : IEquatable<PlayerInfo>
    {
        public int SeatNmb;

        public string Nickname;

        public Positions Position;

        public bool IsDealer;

        /// <summary>
        /// Being a double compared with Equals, stacks must match exactly to be equal; 10.1 and
        /// 10.1000001 make two PlayerInfo objects unequal.
        /// </summary>
        public double InitialStacksize;

        public bool PostedBigBlind;

        public bool PostedSmallBlind;

        public bool PostedBigBlindOutOfQueue;

        public bool PostedSmallBlindOutOfQueue;

        public bool PostedStraddle;

        public bool IsHero;

        /// <summary>
        /// Position is not copied, and InitialStacksize is written into the target's Stacksize.
        /// </summary>
        public PlayerSeatInfoLive ToPlayerSeatInfoLive()
        {
            return new PlayerSeatInfoLive
            {
                SeatNmb = SeatNmb,
                Nickname = Nickname,
                Stacksize = InitialStacksize,
                IsDealer = IsDealer,
                PostedSmallBlind = PostedSmallBlind,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedBigBlind = PostedBigBlind,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedStraddle = PostedStraddle,
                IsHero = IsHero,
            };
        }

        /// <summary>
        /// PostedBigBlind and PostedSmallBlind map onto PostedBigBlindFirst and
        /// PostedSmallBlindFirst; FromPlayerInHand applies the reverse mapping, so a round trip
        /// keeps these flags.
        /// </summary>
        public PlayerInHand ToPlayerInHand()
        {
            return new PlayerInHand()
            {
                Nickname = Nickname,
                SeatNmb = SeatNmb,
                Position = Position,
                IsDealer = IsDealer,
                InitialStacksize = InitialStacksize,
                PostedBigBlindFirst = PostedBigBlind,
                PostedSmallBlindFirst = PostedSmallBlind,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedStraddle = PostedStraddle,
                IsHero = IsHero,
            };
        }

        /// <summary>
        /// A null argument throws NullReferenceException on the first field read.
        /// </summary>
        public static PlayerInfo FromPlayerInHand(PlayerInHand player)
        {
            return new PlayerInfo
            {
                SeatNmb = player.SeatNmb,
                Nickname = player.Nickname,
                Position = player.Position,
                IsDealer = player.IsDealer,
                InitialStacksize = player.InitialStacksize,
                PostedBigBlindOutOfQueue = player.PostedBigBlindOutOfQueue,
                PostedBigBlind = player.PostedBigBlindFirst,
                PostedSmallBlindOutOfQueue = player.PostedSmallBlindOutOfQueue,
                PostedSmallBlind = player.PostedSmallBlindFirst,
                PostedStraddle = player.PostedStraddle,
                IsHero = player.IsHero,
            };
        }

        /// <summary>
        /// The copy Equals the original but is a separate reference; only the nickname string is
        /// shared, and strings are immutable.
        /// </summary>
        public PlayerInfo Clone()
        {
            return new PlayerInfo
            {
                SeatNmb = SeatNmb,
                Nickname = Nickname,
                Position = Position,
                IsDealer = IsDealer,
                InitialStacksize = InitialStacksize,
                PostedStraddle = PostedStraddle,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedBigBlind = PostedBigBlind,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedSmallBlind = PostedSmallBlind,
                IsHero = IsHero
            };
        }

        /// <summary>
        /// Only the seat counts here, so two objects with different nicknames or stacks on the same
        /// seat are the same; other must not be null.
        /// </summary>
        public bool IsSame(PlayerInfo other)
        {
            return SeatNmb == other.SeatNmb;
        }

        #region Object overrides

        public override string ToString()
        {
            // For seat 3, nickname abc, stack 25.5 and Position None this gives "Seat 3: abc
            // (25.5) UndefinedPos", with the number formatted in the current culture.
            return string.Format("Seat {0}: {1} ({2}) {3}", SeatNmb, Nickname, InitialStacksize,
                Position == Positions.None ? "UndefinedPos" : Position.ToString());
        }

        public bool Equals(PlayerInfo other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // string.Equals compares ordinally and treats two null nicknames as equal, which
            // GetHashCode matches by hashing a null nickname as 0.
            return SeatNmb == other.SeatNmb && string.Equals(Nickname, other.Nickname) && Position == other.Position &&
                   IsDealer == other.IsDealer && InitialStacksize.Equals(other.InitialStacksize) &&
                   PostedBigBlind == other.PostedBigBlind && PostedSmallBlind == other.PostedSmallBlind &&
                   PostedBigBlindOutOfQueue == other.PostedBigBlindOutOfQueue &&
                   PostedSmallBlindOutOfQueue == other.PostedSmallBlindOutOfQueue &&
                   PostedStraddle == other.PostedStraddle &&
                   IsHero == other.IsHero;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type check keeps equality symmetric: an instance of a derived type never
            // equals a plain PlayerInfo through this overload.
            if (obj.GetType() != GetType())
                return false;
            return Equals((PlayerInfo)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap on overflow instead of throwing, even in a
            // build with overflow checking on.
            unchecked
            {
                var hashCode = SeatNmb;
                // Each step multiplies the running value by 397 and XORs in the next field; for
                // seat 2 and a null nickname the value after this line is 2 * 397 ^ 0 = 794.
                hashCode = (hashCode * 397) ^ (Nickname != null ? Nickname.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)Position;
                hashCode = (hashCode * 397) ^ IsDealer.GetHashCode();
                hashCode = (hashCode * 397) ^ InitialStacksize.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedBigBlind.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedSmallBlind.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedBigBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedSmallBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedStraddle.GetHashCode();
                hashCode = (hashCode * 397) ^ IsHero.GetHashCode();
                // The same eleven fields as Equals feed the hash, so equal objects always produce
                // equal hash codes.
                return hashCode;
            }
        }

        #endregion
    }
}
