/*
 * Holds the settings of one poker hand: room, table size, ante, blinds, straddle, dealer seat,
 * start time, game number, table, currency, game-type flags and hero. It converts between the
 * parsed Hand and the live StartHandLive form. FromHand reads the dealer seat from the players,
 * but ToHand and ToStartHandLive do not write it back. ToStartHandLive also leaves out the hero
 * fields. Equals and GetHashCode cover the same stored fields, so instances can be used as
 * dictionary keys or set members.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Common;
using JalriVo;


namespace ZenreVex.Live
{
    /// <summary>
    /// Value-like holder whose equality covers every backing field. The computed properties follow
    /// from those fields, so they are never compared on their own.
    /// </summary>
    public class HandInfo : IEquatable<HandInfo>
    {
        private Rooms _room;
        private int _tableSize;
        private double _ante;
        private double _bbAmount;
        private double _sbAmount;
        private double _straddle;
        private int _dealerSeatNmb;
        private DateTime _startDate;
        private long _gameNumber;
        private string _tableName;
        private Currencies _currency;
        private bool _isTourney;
        private bool _isOmaha;
        private bool _isLimit;
        private bool _isZoom;
        private bool _isCap;
        private bool _isPotLimit;
        private bool _hasHero;
        private string _heroname;

        #region Properites

        public Rooms Room { [MethodImpl(MethodImplOptions.NoInlining)] get { return _room; } [MethodImpl(MethodImplOptions.NoInlining)] set { _room = value; } }
        public int TableSize { [MethodImpl(MethodImplOptions.NoInlining)] get { return _tableSize; } [MethodImpl(MethodImplOptions.NoInlining)] set { _tableSize = value; } }
        public double Ante { [MethodImpl(MethodImplOptions.NoInlining)] get { return _ante; } [MethodImpl(MethodImplOptions.NoInlining)] set { _ante = value; } }
        public double BBAmount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _bbAmount; } [MethodImpl(MethodImplOptions.NoInlining)] set { _bbAmount = value; } }
        public double SBAmount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _sbAmount; } [MethodImpl(MethodImplOptions.NoInlining)] set { _sbAmount = value; } }
        public double Straddle { [MethodImpl(MethodImplOptions.NoInlining)] get { return _straddle; } [MethodImpl(MethodImplOptions.NoInlining)] set { _straddle = value; } }

        /// <summary>
        /// In limit games the big bet is taken as twice the big blind. With BBAmount 0.5 it is 1.0.
        /// </summary>
        public double BigBetAmount => 2 * BBAmount;
        /// <summary>
        /// The 0.001 threshold keeps small floating-point leftovers from counting as a straddle. A
        /// Straddle of 0.0005 counts as none.
        /// </summary>
        public bool HasStraddle => Straddle > 0.001;
        public int DealerSeatNmb { [MethodImpl(MethodImplOptions.NoInlining)] get { return _dealerSeatNmb; } [MethodImpl(MethodImplOptions.NoInlining)] set { _dealerSeatNmb = value; } }
        public DateTime StartDate { [MethodImpl(MethodImplOptions.NoInlining)] get { return _startDate; } [MethodImpl(MethodImplOptions.NoInlining)] set { _startDate = value; } }
        public long GameNumber { [MethodImpl(MethodImplOptions.NoInlining)] get { return _gameNumber; }[MethodImpl(MethodImplOptions.NoInlining)]  set { _gameNumber = value; } }
        public string TableName { [MethodImpl(MethodImplOptions.NoInlining)] get { return _tableName; } [MethodImpl(MethodImplOptions.NoInlining)] set { _tableName = value; } }
        public Currencies Currency { [MethodImpl(MethodImplOptions.NoInlining)] get { return _currency; } [MethodImpl(MethodImplOptions.NoInlining)] set { _currency = value; } }
        public bool IsTourney { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isTourney; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isTourney = value; } }
        public bool IsOmaha { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isOmaha; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isOmaha = value; } }
        public bool IsLimit { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isLimit; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isLimit = value; } }
        public bool IsZoom { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isZoom; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isZoom = value; } }
        public bool IsCap { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isCap; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isCap = value; } }
        public bool IsPotLimit { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isPotLimit; } [MethodImpl(MethodImplOptions.NoInlining)] set { _isPotLimit = value; } }
        public bool HasHero { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hasHero; } [MethodImpl(MethodImplOptions.NoInlining)] set { _hasHero = value; } }
        public string Heroname { [MethodImpl(MethodImplOptions.NoInlining)] get { return _heroname; } [MethodImpl(MethodImplOptions.NoInlining)] set { _heroname = value; } }

        /// <summary>
        /// Both blinds must be strictly positive. Zero or a negative value means not yet known.
        /// </summary>
        public bool IsBlindsKnown => BBAmount > 0.0 && SBAmount > 0.0;
        /// <summary>
        /// Zero in either the dealer seat or the table size means positions cannot be worked out
        /// yet.
        /// </summary>
        public bool IsPositionsDefined => DealerSeatNmb > 0 && TableSize > 0;


        /// <summary>
        /// The largest forced bet. With BB 2 and Straddle 4 it is 4; with Straddle 0 it falls back
        /// to 2.
        /// </summary>
        public double MaxBlindAmount => HasStraddle ? Straddle : BBAmount;
        /// <summary>
        /// Limit games use the big bet, so BB 1 gives 2. Every other game uses the big blind, so BB
        /// 1 gives 1.
        /// </summary>
        public double MinBet => IsLimit ? BigBetAmount : BBAmount;
        /// <summary>
        /// Same tolerance idea as HasStraddle, with a finer threshold of 0.0001.
        /// </summary>
        public bool HasAnte => Ante > 0.0001;
        #endregion

        /// <summary>
        /// Builds the live start record. Room is cast to its integer RoomId, and Currency goes
        /// through ToCurrency. DealerSeatNmb, HasHero and Heroname are not copied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StartHandLive ToStartHandLive()
        {
            return new StartHandLive()
            {
                RoomId = (int)Room,
                TableSize = TableSize,
                Ante = Ante,
                BBAmount = BBAmount,
                SBAmount = SBAmount,
                Straddle = Straddle,
                Date = StartDate,
                GameNumber = GameNumber,
                TableName = TableName,
                Currency = Currency.ToCurrency(),
                IsTourney = IsTourney,
                IsOmaha = IsOmaha,
                IsLimit = IsLimit,
                IsZoom = IsZoom,
                IsCap = IsCap,
                IsPotLimit = IsPotLimit
            };
        }

        /// <summary>
        /// Copies a parsed hand's settings. The dealer seat comes from the first player with
        /// IsDealer set, so the hand needs at least one player marked as dealer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandInfo FromHand(Hand hand)
        {
            return new HandInfo()
            {
                Room = hand.Room,
                TableSize = hand.TableSize,
                Ante = hand.Ante,
                BBAmount = hand.BBAmount,
                SBAmount = hand.SBAmount,
                Straddle = hand.Straddle,
                DealerSeatNmb = hand.Players.First(x => x.IsDealer).SeatNmb,
                StartDate = hand.DatePlayed,
                GameNumber = hand.GameNumber,
                TableName = hand.TableName,
                Currency = hand.Currency,
                IsTourney = hand.IsTourney,
                IsOmaha = hand.IsOmaha,
                IsLimit = hand.IsLimit,
                IsZoom = hand.IsZoom,
                IsCap = hand.IsCap,
                IsPotLimit = hand.IsPotLimit,
                HasHero = hand.HasHero,
                Heroname = hand.Heroname
            };
        }

        /// <summary>
        /// Rebuilds a Hand carrying only these settings, with StartDate becoming DatePlayed. No
        /// players are created, so the dealer seat has nowhere to go and is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand ToHand()
        {
            return new Hand()
            {
                Room = Room,
                TableSize = TableSize,
                Ante = Ante,
                BBAmount = BBAmount,
                SBAmount = SBAmount,
                Straddle = Straddle,
                DatePlayed = StartDate,
                GameNumber = GameNumber,
                TableName = TableName,
                Currency = Currency,
                IsTourney = IsTourney,
                IsOmaha = IsOmaha,
                IsLimit = IsLimit,
                IsZoom = IsZoom,
                IsCap = IsCap,
                IsPotLimit = IsPotLimit,
                HasHero = HasHero,
                Heroname = Heroname
            };
        }

        /// <summary>
        /// Field-by-field copy. The strings are shared references, and since strings are immutable,
        /// a change to one instance never shows in the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandInfo Clone()
        {
            return new HandInfo()
            {
                BBAmount = BBAmount,
                TableSize = TableSize,
                Room = Room,
                Currency = Currency,
                Ante = Ante,
                IsOmaha = IsOmaha,
                DealerSeatNmb = DealerSeatNmb,
                GameNumber = GameNumber,
                Straddle = Straddle,
                SBAmount = SBAmount,
                Heroname = Heroname,
                IsLimit = IsLimit,
                StartDate = StartDate,
                HasHero = HasHero,
                IsZoom = IsZoom,
                TableName = TableName,
                IsCap = IsCap,
                IsPotLimit = IsPotLimit,
                IsTourney = IsTourney
            };
        }

        #region Equals

        /// <summary>
        /// Compares every stored field. Doubles are compared with double.Equals, so they must match
        /// exactly: 0.1 + 0.2 differs from 0.3, while NaN equals NaN. Strings compare by ordinal
        /// value, and two nulls count as equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(HandInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The cheap integer and enum checks run first, so most unequal pairs return early.
            if (Room != other.Room || TableSize != other.TableSize)
            {
                return false;
            }

            if (!Ante.Equals(other.Ante))
            {
                return false;
            }

            if (!BBAmount.Equals(other.BBAmount))
            {
                return false;
            }

            if (!SBAmount.Equals(other.SBAmount))
            {
                return false;
            }

            if (!Straddle.Equals(other.Straddle))
            {
                return false;
            }

            if (DealerSeatNmb != other.DealerSeatNmb)
            {
                return false;
            }

            // All remaining fields are checked in one condition. Any single mismatch makes the
            // instances unequal.
            if (!StartDate.Equals(other.StartDate) || GameNumber != other.GameNumber ||
                !string.Equals(TableName, other.TableName) || Currency != other.Currency ||
                IsTourney != other.IsTourney || IsOmaha != other.IsOmaha || IsLimit != other.IsLimit ||
                IsZoom != other.IsZoom || IsCap != other.IsCap || IsPotLimit != other.IsPotLimit ||
                HasHero != other.HasHero)
            {
                return false;
            }

            return string.Equals(Heroname, other.Heroname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type match is required, so a derived instance never equals a base one. This
            // keeps Equals symmetric.
            if (obj.GetType() != GetType()) { return false; }

            return Equals((HandInfo)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // unchecked lets the multiply wrap on overflow instead of throwing. Each step
            // multiplies the running value by 397 and XORs in the next field, in the same field
            // order Equals uses. For Room 1 and TableSize 6, 1 * 397 ^ 6 gives 395.
            unchecked {
                var value = ((int)Room);
                value = (value * 397) ^ TableSize;
                value = (value * 397) ^ Ante.GetHashCode();
                value = (value * 397) ^ BBAmount.GetHashCode();
                value = (value * 397) ^ SBAmount.GetHashCode();
                value = (value * 397) ^ Straddle.GetHashCode();
                value = (value * 397) ^ DealerSeatNmb;
                value = (value * 397) ^ StartDate.GetHashCode();
                value = (value * 397) ^ GameNumber.GetHashCode();
                // A null name hashes as 0. This matches Equals, which treats two null names as
                // equal.
                value = (value * 397) ^ (TableName != null ? TableName.GetHashCode() : 0);
                value = (value * 397) ^ ((int)Currency);
                value = (value * 397) ^ IsTourney.GetHashCode();
                value = (value * 397) ^ IsOmaha.GetHashCode();
                value = (value * 397) ^ IsLimit.GetHashCode();
                value = (value * 397) ^ IsZoom.GetHashCode();
                value = (value * 397) ^ IsCap.GetHashCode();
                value = (value * 397) ^ IsPotLimit.GetHashCode();
                value = (value * 397) ^ HasHero.GetHashCode();
                value = (value * 397) ^ (Heroname != null ? Heroname.GetHashCode() : 0);
                return value;
            }
        }
        #endregion
    }
}
