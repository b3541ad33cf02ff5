/*
 * Collects everything parsed from one poker hand history: the raw text builder, stakes, nullable
 * game-type flags, table and hero details, and per-player and per-street lists. Most properties
 * only store a value, while HasStraddle, IsCash and IsHoldem derive answers from the nullable
 * fields and fall back to defaults. Streets are appended in order through AddNextStreet or
 * AddStreet, and a two-character board is treated as one new card added to the last street's
 * board. PlayersParseData and StreetsParseData are not created here, so callers must assign them
 * before using any lookup, add or rename method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Mutable holder filled step by step by a parser; a value that was never set stays null or at
	/// its type's default.
	/// </summary>
	public class HandParseResult
	{
		private StringBuilder hh_;
		private Poker.Rooms room_;
		private DateTime? datetimePlayed_;
		private long gameNumber_;
		private double? bbAmount_;
		private double? sbAmount_;
		private double? ante_;
		private double? bigBetAmount_;
		private double? smallBetAmount_;
		private double? straddle_;
		private Poker.Currencies? currency_;
		private int? tournamentTableSize_;
		private string tableName_;
		private string heroName_;
		private bool? isTourney_;
		private bool? isOmaha_;
		private bool? isLimit_;
		private bool? isZoom_;
		private bool? isCap_;
		private bool? isPotLimit_;
		private int? buttonSeatNmb_;
		private bool? isAnonimousTable_;
		private bool? containsRunItTwice_;
		private string runItTwiceFirstBoard_;
		private string runItTwiceSecondBoard_;
		/// <summary>
		/// Not nullable, so until it is set this holds the enum's zero value rather than "unknown".
		/// </summary>
		private Poker.Streets runItTwiceStreet_;
		private Poker.HhConverters? converter;
		private Poker.Rooms hhFormatRoom_;
		private TournamentInfoParsed tournamentInfo_;
		private int? tableNumber_;
		private double? rake_;
		private bool? potWonIncludesReturnedBet_;

		public bool BBPosterFoundPacificProxy;
		public string ClientVersion;


		public StringBuilder Hh {
			// Every accessor in this class is marked NoInlining, so the JIT keeps each one as a
			// separate call instead of inlining it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return hh_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { hh_ = value; }
		}

		public Poker.Rooms Room
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return room_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { room_ = value; }
		}

		public DateTime? DatePlayed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return datetimePlayed_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { datetimePlayed_ = value; }
		}

		public long GameNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return gameNumber_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { gameNumber_ = value; }
		}

		/// <summary>
		/// Stakes for big blind
		/// </summary>
		public double? BBAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return bbAmount_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { bbAmount_ = value; }
		}

		/// <summary>
		/// Stakes for small blind
		/// </summary>
		public double? SBAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return sbAmount_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { sbAmount_ = value; }
		}

		public double? Ante
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ante_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { ante_ = value; }
		}

		public double? BigBetAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return bigBetAmount_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { bigBetAmount_ = value; }
		}

		public double? SmallBetAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return smallBetAmount_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { smallBetAmount_ = value; }
		}

		public double? Straddle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return straddle_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { straddle_ = value; }
		}

		public bool HasStraddle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// A null Straddle makes the lifted comparison false, and the null check then
				// returns false. A value of 0.005 counts as no straddle, while 0.5 returns true.
				// Only values above 0.01 count.
				return Straddle <= 0.01 ? false : Straddle != null;
			}
		}

		public Poker.Currencies? Currency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return currency_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { currency_ = value; }
		}

		public int? TableSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tournamentTableSize_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { tournamentTableSize_ = value; }
		}

		public string TableName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tableName_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { tableName_ = value; }
		}

		public string HeroName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return heroName_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { heroName_ = value; }
		}

		public bool? IsTourney
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isTourney_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isTourney_ = value; }
		}

		public bool IsCash
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Unknown (null) is treated as cash, so this is false only when IsTourney is
				// explicitly true.
				return IsTourney != null ? !IsTourney.Value : true;
			}
		}

		public bool? IsOmaha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isOmaha_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isOmaha_ = value; }
		}

		public bool? IsLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isLimit_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isLimit_ = value; }
		}

		public bool? IsZoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isZoom_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isZoom_ = value; }
		}

		public bool? IsCap
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isCap_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isCap_ = value; }
		}

		public bool? IsPotLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isPotLimit_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isPotLimit_ = value; }
		}

		/// <summary>
		/// Seat number for player with button.
		/// If there is dead button, it's seat number for the player with dead button
		/// </summary>
		public int? ButtonSeatNmb
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return buttonSeatNmb_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { buttonSeatNmb_ = value; }
		}

		/// <summary>
		/// Is it anonimous game
		/// null = not known/neither
		/// true = it's anonimous game
		/// false = it isn't anonimous game
		/// </summary>
		public bool? IsAnonimousTable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isAnonimousTable_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isAnonimousTable_ = value; }
		}

		public bool? ContainsRunItTwice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return containsRunItTwice_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { containsRunItTwice_ = value; }
		}

		public string RunItTwiceFirstBoard
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return runItTwiceFirstBoard_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { runItTwiceFirstBoard_ = value; }
		}

		public string RunItTwiceSecondBoard
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return runItTwiceSecondBoard_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { runItTwiceSecondBoard_ = value; }
		}

		public Poker.Streets RunItTwiceStreet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return runItTwiceStreet_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { runItTwiceStreet_ = value; }
		}

		public bool IsHoldem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Like IsCash, an unknown flag falls back to the common case, so a null IsOmaha
				// reports Hold'em.
				if (IsOmaha != null)
					return !IsOmaha.Value;

				return true;
			}
		}

		public Poker.HhConverters? Converter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return converter; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { converter = value; }
		}

		/// <summary>
		/// Kept separate from Room, so CheckPlanetConverter can change Room without touching this
		/// value.
		/// </summary>
		public Poker.Rooms HhFormatRoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return hhFormatRoom_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { hhFormatRoom_ = value; }
		}

		public TournamentInfoParsed TournamentInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tournamentInfo_ ?? (tournamentInfo_ = new TournamentInfoParsed()); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { tournamentInfo_ = value; }
		}

		public int? TableNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tableNumber_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { tableNumber_ = value; }
		}

		public double? Rake
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return rake_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { rake_ = value; }
		}

		public bool? PotWonIncludesReturnedBet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return potWonIncludesReturnedBet_; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { potWonIncludesReturnedBet_ = value; }
		}
		/// <summary>
		/// Neither list is created by this class, so every helper below throws
		/// NullReferenceException until the caller assigns them.
		/// </summary>
		public List<PlayerParsedData> PlayersParseData;
		public List<StreetParsedData> StreetsParseData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerParsedData GetPlayerData(string nickname)
		{
			// Uses case-sensitive ordinal string equality. It returns null when no player matches,
			// and with duplicate nicknames only the first in list order is returned.
			return PlayersParseData.FirstOrDefault(x => x.Nickname == nickname);
		}

		/// <summary>
		/// Gets list of player action on the street
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ActionParsedData> GetPlayerActions(string nickname, Poker.Streets street)
		{
			// Evaluated lazily. If the list holds more than one entry for the same street, their
			// actions are joined in list order.
			return StreetsParseData.Where(x => x.Street == street).SelectMany(x => x.Actions).Where(x => x.Nickname == nickname);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreetParsedData GetStreetData(Poker.Streets street)
		{
			// Returns only the first entry for the street, or null when that street was never
			// added.
			return StreetsParseData.FirstOrDefault(x => x.Street == street);
		}

		/// <summary>
		/// Adds the streets that follow the given street, with no board and no actions
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillRunItTwiceStreets(Poker.Streets runItTwiceStreet)
		{
			// Streets are compared by enum value, so every street ranked after the run-it-twice
			// street gets a placeholder entry appended at the end of the list, with null board and
			// null actions.
			foreach (var street in Poker.StreetsHelper.EnumerateStreets().Where(x => x > runItTwiceStreet)) {
				StreetsParseData.Add(new StreetParsedData(street, null, null));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreetParsedData AddNextStreet(string streetBoardCards, List<ActionParsedData> actions = null)
		{

			// The new street follows whatever NextStreet returns for the last entry's street. On
			// an empty list the null result falls back to 0, the enum's first value.
			var prevStreet = StreetsParseData.LastOrDefault()?.Street.NextStreet();
			// A two-character string is one new card added to the previous board. For example, a
			// flop of "AhKd7c" plus "2s" becomes "AhKd7c2s", whose length of 8 means AddStreet
			// passes it through unchanged. A two-character card on an empty list throws from
			// Last().
			return AddStreet(prevStreet ?? 0, (streetBoardCards.Length == 2 ? StreetsParseData.Last().Board + streetBoardCards : streetBoardCards), actions);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreetParsedData AddStreet(Poker.Streets street, string streetBoardCards, List<ActionParsedData> actions)
		{
			// Applies the same single-card rule, so a caller passing "2s" directly also gets the
			// previous board prefixed. This requires at least one existing street.
			var streetData = new StreetParsedData(street, (streetBoardCards.Length == 2 ? StreetsParseData.Last().Board + streetBoardCards : streetBoardCards), actions);
			StreetsParseData.Add(streetData);

			return streetData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ActionParsedData> Actions()
		{
			// Lazy flattening of every street's actions in list order. SubstitutePlayerNickname
			// relies on it to reach actions on all streets.
			return StreetsParseData.SelectMany(x => x.Actions);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ActionParsedData> Actions(Poker.Streets street)
		{
			// Returns null rather than an empty sequence when the street is absent, so callers
			// must check before enumerating.
			return StreetsParseData.FirstOrDefault(x => x.Street == street)?.Actions;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckPlanetConverter()
		{
			// The original room is read from the table name. A null result means the hand was not
			// converted, and Room and Converter stay unchanged.
			var convertedRoom = PlanetConverterHelper.ReadRoomConvertedFrom(TableName);
			if (convertedRoom == null)
				return;

			// Replaces the room taken from the text format with the room the converter reports,
			// and marks the converter as the source.
			Room = convertedRoom.Value;

			Converter = Poker.HhConverters.PlanetConverter;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillBlinds(Fluent.LimitHoldemBlinds blinds)
		{
			// Copies stakes from the limit-blinds object. SmallBetAmount is set from BbAmount, so
			// after this call it always equals BBAmount.
			SBAmount = blinds.SbAmount;
			BBAmount = blinds.BbAmount;
			BigBetAmount = blinds.BigBetAmount;
			SmallBetAmount = blinds.BbAmount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SubstitutePlayerNickname(string oldNickname, string newNickname)
		{
			// First throws InvalidOperationException if no player has the old nickname, and in
			// that case no action is renamed. Only the first matching player is renamed, but every
			// matching action on every street is updated afterwards.
			PlayersParseData.First(x => x.Nickname == oldNickname).Nickname = newNickname;
			Actions().Where(x => x.Nickname == oldNickname).ForEach(x => x.Nickname = newNickname);
		}
	}
}
