/*
 * Describes a tournament's kind and buy-in as a value type, for labeling and ordering tournaments.
 * FromTournamentInfo copies the fields from a TournamentInfo, splitting the buy-in from its rake.
 * ToString composes a display label from the price, name, game and format flags, and table size.
 * CompareTo orders by format flags, then table size, price, currency and room.
 */
using System;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using Common;
using ZenreVex.Properties;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Identifies tournament type and buyin.
    /// </summary>
    public struct TournamentType : IComparable<TournamentType>, IHasCurrency
    {
        public Rooms Room;
        public bool IsMTT;
        public int TableSize;
        /// <summary>
        /// Buy-in without rake; null means unknown, and ToString then shows the unknown-buyin text.
        /// </summary>
        public double? BuyIn;
        public double? Rake;
        public Currencies Currency { get; set; }
        public bool HasBounty;
        public bool IsDoubleOrNothing;
        public bool IsOmaha;
        public bool IsLimit;
        public string UniqueTournamentName;

        /// <summary>
        /// True only for PartyPoker tables of three seats.
        /// </summary>
        public bool IsSpinNGo
        {
            get { return this.Room == Rooms.PartyPoker && this.TableSize == 3; }
        }

        /// <summary>
        /// Throws on a null info; a null IsMtt counts as not MTT, and BuyIn stores the given buy-in
        /// minus the rake.
        /// </summary>
        public static TournamentType FromTournamentInfo(TournamentInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof (info));
            }
            return new TournamentType()
            {
                Room = info.Room,
                IsMTT = info.IsMtt ?? false,
                BuyIn = (info.BuyIn - info.Rake),
                Rake = info.Rake,
                Currency = info.Currency,
                IsDoubleOrNothing = info.IsDoubleOrNothing,
                HasBounty = info.HasBounty,
                IsLimit = info.IsLimit,
                IsOmaha = info.IsOmaha,
                TableSize = info.TableSize,
                UniqueTournamentName = info.UniqueTournamentName
            };
        }

        /// <summary>
        /// The label is built in a fixed order: price, then name or MTT/STT, then the Omaha, LIM,
        /// Fifty50 and Knockout tags, then table size.
        /// </summary>
        public override string ToString()
        {
            var result = "";

            if (BuyIn != null)
            {
                // Points put the abbreviation after the number and never show rake.
                if (Currency == Currencies.Points)
                {
                    result += BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
                }
                else
                {
                    result += Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);
                    // A null Rake compares as not greater than 0, so null and zero rake are both
                    // left out.
                    if (Rake > 0)
                        result += "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
                }
            }
            else
                result = Properties.Poker.UnknownBuyin;

            // A unique name replaces the MTT/STT tag and also suppresses the Fifty50 and Knockout
            // tags below.
            if (string.IsNullOrWhiteSpace(UniqueTournamentName))
                result += " " + (IsMTT ? "MTT" : "STT");
            else
                result += " " + UniqueTournamentName;

            if (IsOmaha) 
                result += " Omaha";

            if (IsLimit)
                result += " LIM";

            if (IsDoubleOrNothing)
            {
                if (string.IsNullOrWhiteSpace(UniqueTournamentName))
                    result += Room == Rooms.PokerStars ? " Fifty50" : null;
            }

            if(HasBounty && string.IsNullOrWhiteSpace(UniqueTournamentName))
                result += " Knockout";

            // Two seats print as HU and any other size as the seat count, so 6 prints as 6max.
            if (TableSize == 2)
                result += ", HU";
            else
                result += $", {TableSize}max";

            return result;
        }

        /// <summary>
        /// Each flag sorts false before true, and the earlier checks take precedence, so every
        /// Hold'em type orders before every Omaha type whatever its buy-in.
        /// </summary>
        public int CompareTo(TournamentType other)
        {
            if (this.IsOmaha != other.IsOmaha)
                return this.IsOmaha.CompareTo(other.IsOmaha);
            else if (this.IsLimit != other.IsLimit)
                return this.IsLimit.CompareTo(other.IsLimit);
            else if (this.IsMTT != other.IsMTT)
                return this.IsMTT.CompareTo(other.IsMTT);
            else if (this.IsDoubleOrNothing != other.IsDoubleOrNothing)
                return this.IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
            else if (this.IsSpinNGo != other.IsSpinNGo)
                return this.IsSpinNGo.CompareTo(other.IsSpinNGo);
            else if (this.HasBounty != other.HasBounty)
                return this.HasBounty.CompareTo(other.HasBounty);
            else if (this.TableSize != other.TableSize)
                return this.TableSize.CompareTo(other.TableSize);
            else if (this.BuyIn.GetValueOrDefault() != other.BuyIn.GetValueOrDefault() || this.BuyIn.HasValue != other.BuyIn.HasValue)
            {
                // A null buy-in sorts first; when only the other one is null,
                // double.CompareTo(object) gets a null and returns a positive value.
                if (!this.BuyIn.HasValue)
                    return -1;
                else
                {
                    var val1 = this.BuyIn.Value;
                    return val1.CompareTo(other.BuyIn);
                }
            }
            else if (this.Rake.GetValueOrDefault() != other.Rake.GetValueOrDefault() || this.Rake.HasValue != other.Rake.HasValue)
            {
                if (!this.Rake.HasValue)
                    return -1;
                else
                {
                    var val1 = this.Rake.Value;
                    return val1.CompareTo(other.Rake);
                }
            }
            else if (this.Currency != other.Currency)
                return this.Currency.CompareTo(other.Currency);
            else if (this.Room != other.Room)
                return this.Room.CompareTo(other.Room);
            else
            {
                // UniqueTournamentName is never compared directly, so only the hash codes can
                // order types that match on every field above.
                var hashCode = this.GetHashCode();
                return hashCode.CompareTo(other.GetHashCode());
            }
        }
    }
}
