using System;
using ProtoBuf;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    /// <summary>
    /// What is known about one tournament, merged from its hands and its summary
    /// (TournamentInfoRepository). BuyIn includes the rake. Values no hand or summary has told yet
    /// are null or 0.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class TournamentInfo
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public float? BuyIn { get; set; }

        [ProtoMember(3)]
        public float? Rake { get; set; }

        [ProtoMember(4)]
        public float RebuyAmount { get; set; }

        [ProtoMember(5)]
        public Currencies Currency { get; set; }

        [ProtoMember(6)]
        public Rooms Room { get; set; }

        [ProtoMember(7)]
        public TournamentSpeedTypes SpeedType { get; set; }

        [ProtoMember(8)]
        public int TableSize { get; set; }

        [ProtoMember(9)]
        public int TotalPlayers { get; set; }

        [ProtoMember(10)]
        public bool? IsMtt { get; set; }

        [ProtoMember(11)]
        public bool HasBounty { get; set; }

        [ProtoMember(12)]
        public bool IsDoubleOrNothing { get; set; }

        [ProtoMember(13)]
        public bool IsOmaha { get; set; }

        [ProtoMember(14)]
        public bool IsLimit { get; set; }

        [ProtoMember(15)]
        public short InitialStacksize { get; set; }

        [ProtoMember(16)]
        public short InitialBbAmount { get; set; }

        [ProtoMember(17)]
        public string UniqueTournamentName { get; set; }

        /// <summary>
        /// Zero while the tournament has no name yet.
        /// </summary>
        [ProtoMember(18)]
        public int UniqueTournamentNameId { get; set; }

        /// <summary>
        /// The starting stack in big blinds; null until both are known.
        /// </summary>
        public double? InitialStacksizeInBb =>
            InitialStacksize == 0 || InitialBbAmount == 0 ? (double?)null : (double)InitialStacksize / InitialBbAmount;

        /// <summary>
        /// A tournament with more players than fit at the hand's table is a multi-table one.
        /// </summary>
        public void DetectIsMtt(Hand hand)
        {
            IsMtt = TotalPlayers > hand.TableSize;
        }
    }
}
