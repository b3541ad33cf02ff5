/*
 * A compact per-player hand record that protobuf serializes through twelve numbered fields.
 * FromHand copies values from a Hand and PlayerInHand; cash amounts become cents (multiplied by
 * 100 and rounded), while tournament amounts are kept as whole chips. Most flags and small enums
 * are packed into two longs, BitData and FilterData. Each property reads or writes its own bit
 * range through BitHelper, with the bit count before the starting bit, so a new packed property
 * must not overlap an existing range. CompareTo orders records by date, then by hand id, and
 * DollarToUnits rescales a stored amount by configured currency ratios.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public struct ReportHandData : IComparable<ReportHandData>
    {
        [ProtoMember(1)]
        public DateTime Date;

        [ProtoMember(2)]
        public int HandId;

        [ProtoMember(3)]
        public int AmountWon;

        [ProtoMember(4)]
        public int AllInEvDiff; //EV

        [ProtoMember(5)]
        public int TableNameMask;

        [ProtoMember(6)]
        public int BBAmount;

        [ProtoMember(7)]
        public int InitialStackSize;

        [ProtoMember(8)]
        public byte MaxFishVpip;

        /// <summary>
        /// Holds the table-level flags and enums listed below, packed as bits 0 to 45; a new struct
        /// starts with this at zero.
        /// </summary>
        [ProtoMember(9)]
        public long BitData;

        [ProtoMember(10)]
        public long TournamentId;

        /// <summary>
        /// Holds the player's action and filter data, packed as bits 0 to 57 by the properties that
        /// use FilterData.
        /// </summary>
        [ProtoMember(11)]
        public long FilterData;

        [ProtoMember(12)]
        public int RakePaid;

        #region properties from field

        public bool IsZoom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 0);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 0, value);
        }

        public bool IsCap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 1);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 1, value);
        }

        public bool IsLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 2);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 2, value);
        }

        public int FishCount
        {
            // Counts the set bits in the fish mask, so three fish seats give 3.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBitsCount((int)FishPositions, true);
        }

        /// <summary>
        /// A mask of 11 bits starting at bit 3, so several seats can be combined in one value.
        /// </summary>
        public Positions FishPositions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (Positions)BitHelper.GetBits(BitData, 11, 3);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBits(BitData, (long)value, 11, 3);
        }
        /// <summary>
        /// Stores only the log2 of the seat flag, in 4 bits starting at bit 14. For example, a flag
        /// value of 8 stores 3 and reads back as 1 &lt;&lt; 3 = 8. This works only for a single-bit
        /// Positions value.
        /// </summary>
        public Positions Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (Positions)(1 << (int)BitHelper.GetBits(BitData, 4, 14));
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBits(BitData, (long)Math.Log((int)value, 2), 4, 14);
        }

        /// <summary>
        /// Size 10 does not fit the 3-bit field, so it has its own flag at bit 34, which the getter
        /// checks first. Sizes 2 to 9 are stored minus 2 at bit 22; for example, 6 stores 4 and
        /// reads back 4 + 2 = 6.
        /// </summary>
        public int TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 34) ? 10 : (int)BitHelper.GetBits(BitData, 3, 22) + 2;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Storing 10 sets only the flag and leaves the 3-bit field as it was.
                if (value == 10)
                    BitData = BitHelper.SetBool(BitData, 34, true);
                else
                    BitData = BitHelper.SetBits(BitData, value - 2, 3, 22);
            }
        }
        /// <summary>
        /// Uses the same scheme as TableSize: bit 35 marks ten players, and counts 2 to 9 are
        /// stored minus 2 in 3 bits at bit 25.
        /// </summary>
        public int InitialPlayersCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 35) ? 10 : (int)BitHelper.GetBits(BitData, 3, 25) + 2;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 10)
                    BitData = BitHelper.SetBool(BitData, 35, true);
                else
                    BitData = BitHelper.SetBits(BitData, value - 2, 3, 25);
            }
        }

        public bool WentToSd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 28);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool (BitData, 28, value);
        }

        public bool IsTourney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 29);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool (BitData, 29, value);
        }
        public bool IsPotLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 30);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool (BitData, 30, value);
        }

        /// <summary>
        /// Currency values above 7 do not fit the 3 bits at bit 31, so bit 45 marks them and the
        /// field holds the value minus 7.
        /// </summary>
        public Currencies Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                long currencyVal = BitHelper.GetBits(BitData, 3, 31);
                // For example, a stored 2 with bit 45 set reads back as 9. Without the flag, it
                // reads back as 2.
                return BitHelper.GetBoolFromBits(BitData, 45) ? (Currencies)(currencyVal + 7) : (Currencies)currencyVal;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The flag and the 3-bit field are both written on every set, so changing the
                // currency clears any earlier overflow flag.
                BitData = BitHelper.SetBool(BitData, 45, (int)value > 7);
                BitData = BitHelper.SetBits(BitData, (long)((int)value > 7 ? value - 7 : value), 3, 31);
            }
        }

        public bool IsOmaha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 36);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool(BitData, 36, value);
        }

        /// <summary>
        /// Rooms take 7 bits starting at bit 37.
        /// </summary>
        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var rm = BitHelper.GetBits(BitData, 7, 37);
                // A zero there falls back to the 4-bit range at bit 18, which this setter never
                // writes.
                return rm == 0 ? (Rooms)BitHelper.GetBits(BitData, 4, 18) : (Rooms)rm;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBits(BitData, (long)value, 7, 37);
        }
        public bool HasStraddle 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(BitData, 44);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => BitData = BitHelper.SetBool (BitData, 44, value);
        }
        
        /// <summary>
        /// Cash blinds are stored in cents and divided by 100 here. Tournament blinds are already
        /// in chips and are returned unchanged.
        /// </summary>
        public double BbAmountInDollarsOrChips
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => !IsTourney ? BBAmount / 100.0 : BBAmount;
        }
        
        public double AmountWonInBb
        {
            // Both amounts use the same unit (cents or chips), so the ratio needs no scaling. A
            // BBAmount of zero gives infinity or NaN, not an exception, because the division is in
            // double.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (double)AmountWon / BBAmount;
        }
        
        /// <summary>
        /// A table counts as regular when it is neither a cap table nor a zoom table.
        /// </summary>
        public bool IsRegularTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => !IsCap && !IsZoom;
        }

        /// <summary>
        /// The FilterData action rows are laid out one after another: preflop uses 5 bits at bit 0,
        /// then flop, turn and river use 6 bits each, at bits 5, 11 and 17.
        /// </summary>
        public PreflopActionRows PreflopActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PreflopActionRows)BitHelper.GetBits(FilterData, 5, 0);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 5, 0);
        }

        public PostflopActionRows FlopActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 5);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 5);
        }

        public PostflopActionRows TurnActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 11);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 11);
        }

        public PostflopActionRows RiverActionRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PostflopActionRows)BitHelper.GetBits(FilterData, 6, 17);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 6, 17);
        }        

        /// <summary>
        /// Holds 16 bits starting at bit 23, with 255 meaning that no cell is set.
        /// </summary>
        public int? HoleCardsCellNmb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int v = (int)BitHelper.GetBits (FilterData, 16, 23);
                return v == 255 ? null : (int?)v;
            }
            // Null is written as 255, so a real cell number of 255 would read back as null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, value ?? 255, 16, 23);
        }

        /// <summary>
        /// Stored as the street value minus 2 in the 2 bits at bit 39, with 0 reserved for None.
        /// Streets whose numeric value is 2 or less also store 0, so they read back as None.
        /// </summary>
        public Streets LastStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var st = BitHelper.GetBits(FilterData, 2, 39);
                return st == 0 ? Streets.None : (Streets)(st + 2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, value == Streets.None ? 0 : Math.Max(0, (long)value - 2), 2, 39);
        }

        /// <summary>
        /// Bit 41 marks that an all-in street is present. Without it, the getter returns null,
        /// whatever is in the street bits.
        /// </summary>
        public Streets? AllInStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!BitHelper.GetBoolFromBits(FilterData, 41))
                    return null;
                var allinSt = BitHelper.GetBits(FilterData, 2, 42);
                return allinSt == 0 ? Streets.None : (Streets)(allinSt + 2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Clearing all three bits from 41 removes both the presence flag and the stored
                // street.
                if (value == null)
                    FilterData = BitHelper.SetBits(FilterData, 0, 3, 41);
                else
                {
                    FilterData = BitHelper.SetBool(FilterData, 41, true);
                    // Uses the same minus-2 encoding as LastStreet, so a stored 0 with the flag
                    // set reads back as Streets.None, not null.
                    FilterData = BitHelper.SetBits(FilterData, Math.Max(0, (int)value.Value - 2), 2, 42);
                }
            }
        }

        public bool IsInPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 44);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 44, value);
        }
        public bool IsOutOfPositionFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 45);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 45, value);
        }
        public bool WonHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 46);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 46, value);
        }
        public PreflopActionFacing PreflopActionFacing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PreflopActionFacing)BitHelper.GetBits(FilterData, 4, 47);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value, 4, 47);
        }

        /// <summary>
        /// Only values 2 to 5 fit, because the count is stored minus 2 in 2 bits at bit 51.
        /// </summary>
        public PlayersCountOnFlop PlayersCountOnFlop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (PlayersCountOnFlop)(BitHelper.GetBits(FilterData, 2, 51) + 2);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBits(FilterData, (long)value - 2, 2, 51);
        }

        public bool SomeonePostedBlindsOutOfQueue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => BitHelper.GetBoolFromBits(FilterData, 53);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => FilterData = BitHelper.SetBool(FilterData, 53, value);
        }
        /// <summary>
        /// Stores log2 of the seat flag plus one in 4 bits at bit 54, so 0 can mean null.
        /// </summary>
        public Positions? PositionOfFirstRaiser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int pos = (int)BitHelper.GetBits(FilterData, 4, 54);
                // Subtraction binds tighter than the shift, so this is 1 << (pos - 1); a stored 3
                // gives flag 4.
                return pos > 0 ? (Positions)(1 << pos - 1) : (Positions?)null;                
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null)
                    FilterData = BitHelper.SetBits(FilterData, 0, 4, 54);
                else
                    FilterData = BitHelper.SetBits(FilterData, (int)Math.Log((int)value.Value, 2) + 1, 4, 54);
            }
        }

        #endregion

        /// <summary>
        /// Builds one record for one player in a hand. The object initializer sets each property in
        /// turn on a zeroed struct, so the packed setters merge their bits into BitData and
        /// FilterData. Tournament and cash details are then filled in afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReportHandData FromHand(Hand hand, PlayerInHand player, int handId, PlayersBaseStatsRepository baseStatsRepository)
        {
            // Cash values are multiplied by 100 and rounded before the int cast, so 1.234 becomes
            // 123 cents. Tournament values are simply truncated to whole chips.
            ReportHandData data = new ReportHandData
            {
                Date = hand.DatePlayed,
                HandId = handId,
                AmountWon = hand.IsTourney ? (int)player.AmountWonInHand : (int)(player.AmountWonInHand * 100).Rounded(),
                RakePaid = hand.IsTourney ? 0 : (int)(player.RakePaid * 100).Rounded(),
                AllInEvDiff = hand.IsTourney ? (int)player.AllInEvDiff : (int)(player.AllInEvDiff * 100).Rounded(),
                WentToSd = player.WentToSd,
                TableNameMask = hand.TableName.GetHashCode(),
                BBAmount = hand.IsTourney ? (int)hand.BBAmount : (int)(hand.BBAmount * 100).Rounded(),
                TableSize = (byte)hand.TableSize,
                Room = hand.Room,
                Position = player.Position,

                InitialStackSize = hand.IsTourney ? (int)player.InitialStacksize : (int)(player.InitialStacksize * 100).Rounded(),
                IsZoom = hand.IsZoom,
                IsCap = hand.IsCap,
                IsLimit = hand.IsLimit,             
                IsOmaha = hand.IsOmaha,
                IsPotLimit = hand.IsPotLimit,
                InitialPlayersCount = (byte)hand.Players.Count,

                PreflopActionRow = player.PreflopActionRow,
                FlopActionRow = player.FlopActionRow,
                TurnActionRow = player.TurnActionRow,
                RiverActionRow = player.RiverActionRow,

                PreflopActionFacing = player.PreflopActionFacing,

                HoleCardsCellNmb = hand.IsTexasHoldem ? player.PocketCardsHoldem?.GetPreflopCellNmb() : null,
                LastStreet = player.LastActionStreet,
                AllInStreet = player.AlmostAllinStreet,
                IsInPositionFlop = player.IsInPositionFlop,
                IsOutOfPositionFlop = player.IsOutOfPositionFlop,
                WonHand = player.IsWinner,
                PlayersCountOnFlop = PlayersCountOnFlopHelper.ToPlayersCountOnFlop(hand.GetPlayersOnStreet(Streets.Flop)?.Count ?? 0), 

                SomeonePostedBlindsOutOfQueue = hand.SomebodyPostedBbOutOfQueue,
                PositionOfFirstRaiser = hand.PositionOfFirstRaiser,                
                HasStraddle = hand.HasStraddle,                
            };

            // IsTourney is set only here. Cash hands leave it false, which
            // BbAmountInDollarsOrChips relies on.
            if (hand.IsTourney)
            {
                data.IsTourney = true;
                data.TournamentId = hand.TournamentInfo.TournamentId;
            }
            else
            {
                // Only cash hands store a currency and fish data. Tournament records keep those
                // bits at zero and take a TournamentId instead.
                data.Currency = hand.Currency;
                                
                var fishPositions = Positions.None;
                var maxFishVpip = 0.0;
                // Players that are not regulars are counted as fish, except for the configured
                // hero.
                foreach (var pl in hand.Players.Where (x => !x.IsReg && x != hand.HeroPlayerByConfig))
                {
                    // Seats without a position add nothing to the mask.
                    if (pl.Position != Positions.None)
                        fishPositions |= pl.Position;

                    // A null repository or a missing stats entry just skips the VPIP check for
                    // that player.
                    var bs = baseStatsRepository?.Get(pl.Nickname, hand.Room);
                    if (bs != null && bs.Vpip > maxFishVpip)
                        maxFishVpip = bs.Vpip;
                }

                data.FishPositions = fishPositions;
                // The highest VPIP found is truncated to a byte, so 37.9 is stored as 37. It stays
                // 0 when no stats were found.
                data.MaxFishVpip = (byte)maxFishVpip;
            }
            
            return data;
        }                 
        
        /// <summary>
        /// Orders records by Date, then by HandId. It never returns 0: records with equal Date and
        /// HandId compare as 1, and x.CompareTo(x) is 1 as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(ReportHandData other)
        {
            var dt = Date.CompareTo(other.Date);
            if (dt == 0)
                dt = HandId.CompareTo(other.HandId);
            if (dt == 0)
                return 1;
            return dt;
        }
        
        /// <summary>
        /// USD and chip amounts are returned unchanged. EUR, GBP and INR amounts are divided by
        /// their configured ratios, and any other unit throws NotImplementedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DollarToUnits(int amount, AmountUnits units)
        {            
            if (units == AmountUnits.USD || units == AmountUnits.Chip)
                return amount;
            if (units == AmountUnits.EUR)
                return amount / ConfigCurrencies.I.EuroToUsdRatio;
            if (units == AmountUnits.GBP)
                return amount / ConfigCurrencies.I.PountToUsdRatio;
            if (units == AmountUnits.INR)
                return amount / ConfigCurrencies.I.RupeeToUsdRatio;

            throw new NotImplementedException();
        }
    }
}
