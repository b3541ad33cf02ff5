/*
 * Describes which tournaments a report should include and is serialized with protobuf-net. Hits
 * checks one TournamentInfo against every criterion, HitsAllHands tells whether the filter is at
 * its permissive settings, and Equals compares all six fields.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Member tags identify fields in serialized data, so renumbering them breaks reading stored
    /// filters.
    /// </summary>
    [ProtoContract]
    public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
    {
        [ProtoMember(1)]
        public Range BuyIn;

        [ProtoMember(2)]
        public Range InitialStacksizeInBb;

        [ProtoMember(3)]
        public bool HasBounty;

        [ProtoMember(4)]
        public Rooms? Room;

        [ProtoMember(5)]
        public Range TableSize;

        [ProtoMember(6)]
        public Range TotalPlayers;

        /// <summary>
        /// A new filter lets every tournament through: any buy-in, starting stack and number of
        /// players, tables of 2 to 10 seats.
        /// </summary>
        public TournamentInfoFilter()
        {
            BuyIn = Range.ZeroToInf;
            InitialStacksizeInBb = Range.ZeroToInf;
            TableSize = new Range(2, 10);
            TotalPlayers = Range.ZeroToInf;
        }

        /// <summary>
        /// True only when no bounty or room is demanded and each range overlaps its default span.
        /// </summary>
        public bool HitsAllHands()
        {
            return BuyIn.Overlaps(Range.ZeroToInf) && InitialStacksizeInBb.Overlaps(Range.ZeroToInf) && !HasBounty && !Room.HasValue && TableSize.Overlaps(new Range(2, 10))
                && TotalPlayers.Overlaps(Range.ZeroToInf);
        }

        public bool Hits(TournamentInfo info)
        {
            // A missing buy-in or starting stack passes whenever that range overlaps
            // zero-to-infinity; HasBounty false accepts both kinds, and a null Room matches every
            // room.
            return (info.BuyIn.HasValue ? BuyIn.Contains((double)info.BuyIn.Value) : BuyIn.Overlaps(Range.ZeroToInf)) && (!info.InitialStacksizeInBb.HasValue ? InitialStacksizeInBb.Overlaps(Range.ZeroToInf) : InitialStacksizeInBb.Contains(info.InitialStacksizeInBb.Value)) && (!HasBounty || info.HasBounty) && (!Room.HasValue || info.Room == Room) 
                && TableSize.Contains(info.TableSize) && TotalPlayers.Contains(info.TotalPlayers);
        }

        public bool Equals(TournamentInfoFilter other)
        {
            return BuyIn.Equals(other.BuyIn) && InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) && HasBounty == other.HasBounty && Room == other.Room && TableSize.Equals(other.TableSize) && TotalPlayers.Equals(other.TotalPlayers);
        }
    }
}
