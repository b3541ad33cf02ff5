/*
 * Holds parsed tournament summary data as protobuf-net contracts: a tournament record with buy-in,
 * rake, currency, player count, start date and satellite flag, plus a list of per-player results.
 * Each property accessor just reads or writes its private backing field. protobuf-net serializes
 * the marked properties and public fields by their ProtoMember numbers, so those numbers, not
 * member order, fix the wire layout. A light variant with raw summary text is marked obsolete, and
 * a save-data class pairs a parsed record with the summary text it came from.
 */
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Entities
{
    [ProtoContract]
    public class TournamentSummaryParseData
    {
        private long _tournamentId;
        private Rooms _room;
        private double _buyIn;
        private double _rake;
        private Currencies _currency;
        private int _totalPlayers;
        private DateTime? _startDate;
        /// <summary>
        /// A public field, not a property, and not initialized here, so it stays null until
        /// something assigns it.
        /// </summary>
        [ProtoMember(9)]
        public List<PlayerTournamentSummaryParseData> PlayerDatas;
        /// <summary>
        /// A plain flag under tag 10; nothing in this class sets or reads it.
        /// </summary>
        [ProtoMember(10)]
        public bool IsImportedFromPT4;
        private bool _isSatellite;
        /// <summary>
        /// Tag 12 is the highest in use; a new member needs a tag number that no other member uses.
        /// </summary>
        [ProtoMember(12)]
        public string UniqueTournamentName;

        /// <summary>
        /// Tag numbers are part of the stored format: renumbering an existing member makes data
        /// written earlier read into the wrong member.
        /// </summary>
        [ProtoMember(1)]
        public long TournamentId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tournamentId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _tournamentId = value; }
        }

        [ProtoMember(2)]
        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _room; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _room = value; }
        }

        [ProtoMember(3)]
        public double BuyIn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _buyIn; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _buyIn = value; }
        }

        [ProtoMember(4)]
        public double Rake
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rake; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rake = value; }
        }

        [ProtoMember(5)]
        public Currencies Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currency; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _currency = value; }
        }

        [ProtoMember(6)]
        public int TotalPlayers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _totalPlayers; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _totalPlayers = value; }
        }

        /// <summary>
        /// Nullable, so a record can carry no start date at all.
        /// </summary>
        [ProtoMember(7)]
        public DateTime? StartDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _startDate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _startDate = value; }
        }

        [ProtoMember(11)]
        public bool IsSatellite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isSatellite; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isSatellite = value; }
        }

        /// <summary>
        /// Computed on every read and carries no ProtoMember, so it is never serialized. For
        /// example, BuyIn 10 and Rake 1 give 11.
        /// </summary>
        public double BuyInWithRake
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BuyIn + Rake; }
        }
    }

    /// <summary>
    /// One player's result in a tournament; the parent holds these rows in PlayerDatas.
    /// </summary>
    [ProtoContract]
    public class PlayerTournamentSummaryParseData
    {
        private string _nickname;
        private int _place;
        private double _prize;
        private int _entriesCount;
        private bool _isHero;
        private bool _isSatelliteWinner;

        [ProtoMember(1)]
        public string Nickname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _nickname; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _nickname = value; }
        }

        [ProtoMember(2)]
        public int Place
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _place; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _place = value; }
        }

        [ProtoMember(3)]
        public double Prize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _prize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _prize = value; }
        }

        /// <summary>
        /// IsRequired makes protobuf-net write EntriesCount even when it is 0, its default value,
        /// which the other members may omit.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public int EntriesCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _entriesCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _entriesCount = value; }
        }

        [ProtoMember(5)]
        public bool IsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isHero; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isHero = value; }
        }

        [ProtoMember(6)]
        public bool IsSatelliteWinner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isSatelliteWinner; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isSatelliteWinner = value; }
        }
    }

    /// <summary>
    /// Has no ProtoContract, so it takes no part in the protobuf contract, and the Obsolete
    /// attribute makes the compiler warn wherever it is used.
    /// </summary>
    [Obsolete]
    public class TournamentSummaryLightParseData
    {
        private long _tournamentId;
        private Rooms _room;
        private DateTime? _dateStarted;
        private string _summaryText;

        public long TournamentId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tournamentId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _tournamentId = value; }
        }

        public Rooms Room
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _room; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _room = value; }
        }

        public DateTime? DateStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dateStarted; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dateStarted = value; }
        }

        public string SummaryText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _summaryText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _summaryText = value; }
        }
    }

    /// <summary>
    /// The constructor stores both references exactly as passed, with no null checks.
    /// </summary>
    public class TournamentSummarySaveData
    {
        public TournamentSummaryParseData ParseData;
        public string SummaryText;

        public TournamentSummarySaveData(TournamentSummaryParseData parseData, string summaryText)
        {
            ParseData = parseData;
            SummaryText = summaryText;
        }
    }
}
