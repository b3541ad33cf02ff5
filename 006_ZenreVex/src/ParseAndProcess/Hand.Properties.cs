/*
 * Holds the state of one poker hand as private fields behind plain get/set properties, most tagged
 * with Initial, Dynamic or Final attributes, plus a few computed flags. FillFromHandParseResult
 * copies a HandParseResult into the hand. On the way it replaces missing nullable values with
 * defaults, converts player and street parse data into lists, and derives currency, cap amount,
 * table size, hero and the run-it-twice board. Its steps depend on order: BBAmount must be set
 * before CapAmount, Players before the hero lookup, and IsPotLimit before the Omaha override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// Backing fields for the properties below; each property reads and writes its field
        /// directly with no validation, so null, zero or out-of-range values pass through
        /// unchanged.
        /// </summary>
        private Streets _lastStreet;
        /// <summary>
        /// Nullable so a hand can have no street with action recorded; FillFromHandParseResult
        /// never assigns it, so it keeps whatever value other code gives it.
        /// </summary>
        private Streets? _lastStreetWithAction;
        private double _m;
        private List<PlayerInHand> _players;
        private double _sbAmount;
        private List<StreetData> _streetDatas;
        private IntPtr _tableHwnd;
        private string _tableName;
        private int _tableSize;
        private string _tableTitle;
        private bool _somebodyDidVip;
        private bool _isInInitialState;
        private bool _isStartupDynamicHand;
        private int _estimatedPlayersCountInNextHand;
        private bool _somebodyPostedBbOutOfQueue;
        private PlayerInHand _playerOnBB;
        private PlayerInHand _playerOnStraddle;
        private bool _isFishOnBb;
        private bool _isFishOnSb;
        private PlayerInHand _heroPlayerByConfig;
        private int _playersLeftCount;
        private PlayerInHand _heroPlayerSitOuted;
        private SideSoftware _sideSoftware;
        private PlayerInHand _firstPlayerToAct;
        private bool _hasAllinComparison;
        private double _rake;
        private bool _containsRunItTwice;
        private RunItTwiceBoard _runItTwiceBoard;
        private HandTournamentInfo _tournamentInfo;
        private int? _tableNumber;
        private Positions? _positionOfFirstRaiser;
        private DynamicMessagesSequence _dynamicMessage;
        private bool _isProcessed;
        private bool _isAnonimousTable;
        /// <summary>
        /// Copied straight from the parse result, so it stays null when the parse result carries no
        /// converter.
        /// </summary>
        private HhConverters? _converter;
        private Rooms _hhFormatRoom;
        private bool _isAutoAllinAfterBlinds;

        [Dynamic]
        public Streets LastStreet
        {
            get { return this._lastStreet; }
            set { this._lastStreet = value; }
        }

        [Dynamic]
        public Streets? LastStreetWithAction
        {
            get { return this._lastStreetWithAction; }
            set { this._lastStreetWithAction = value; }
        }

        /// <summary>
        /// Стоимость стола в M(количество больших блайндов умещающихся в эффективном стеке)
        /// Эффективный стек это наименьший стек среди игроков учавствующих в раздаче
        /// </summary>
        [Initial]
        public double M
        {
            get { return this._m; }
            set { this._m = value; }
        }

        /// <summary>
        /// Коллекция игроков в раздаче
        /// </summary>
        [Initial] [Converter(typeof(ListLogConverter))]
        public List<PlayerInHand> Players
        {
            get { return this._players; }
            set { this._players = value; }
        }

        /// <summary>
        /// Значение малого блайнда
        /// </summary>
        [Initial]
        public double SBAmount
        {
            get { return this._sbAmount; }
            set { this._sbAmount = value; }
        }

        /// <summary>
        /// Коллекция игровых кругов от префлопа до ривера
        /// </summary>
        [LogIgnore]
        public List<StreetData> StreetDatas
        {
            get { return this._streetDatas; }
            set { this._streetDatas = value; }
        }

        /// <summary>
        /// Хэндл окна стола
        /// </summary>
        [Initial]
        public IntPtr TableHwnd
        {
            get { return this._tableHwnd; }
            set { this._tableHwnd = value; }
        }

        /// <summary>
        /// Название стола в покерной программе
        /// </summary>
        [Initial]
        public string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        /// <summary>
        /// Кол-во возможных игроков за столом
        /// </summary>
        [Initial]
        public int TableSize
        {
            get { return this._tableSize; }
            set { this._tableSize = value; }
        }

        /// <summary>
        /// Название окна стола
        /// </summary>
        [Initial]
        public string TableTitle
        {
            get { return this._tableTitle; }
            set { this._tableTitle = value; }
        }

        [Dynamic]
        public bool SomebodyDidVip
        {
            get { return this._somebodyDidVip; }
            set { this._somebodyDidVip = value; }
        }


        [Dynamic]
        public bool IsInInitialState
        {
            get { return this._isInInitialState; }
            set { this._isInInitialState = value; }
        }

        /// <summary>
        /// Unlike most properties here it carries no Initial, Dynamic or Final attribute, and it is
        /// a plain stored flag with no derivation.
        /// </summary>
        public bool IsStartupDynamicHand
        {
            get { return this._isStartupDynamicHand; }
            set { this._isStartupDynamicHand = value; }
        }

        /// <summary>
        /// Финальное признанное приложением кол-во игроков в следующей раздаче
        /// </summary>
        [Final]
        public int EstimatedPlayersCountInNextHand
        {
            get { return this._estimatedPlayersCountInNextHand; }
            set { this._estimatedPlayersCountInNextHand = value; }
        }

        /// <summary>
        /// Кто-то сделал пост ББ вне очереди
        /// </summary>
        [Initial]
        public bool SomebodyPostedBbOutOfQueue
        {
            get { return this._somebodyPostedBbOutOfQueue; }
            set { this._somebodyPostedBbOutOfQueue = value; }
        }

        /// <summary>
        /// Игрок который сделал пост ББ
        /// </summary>
        [Initial]
        public PlayerInHand PlayerOnBB
        {
            get { return this._playerOnBB; }
            set { this._playerOnBB = value; }
        }

        /// <summary>
        /// Игрок который делает страдл
        /// </summary>
        [Initial]
        public PlayerInHand PlayerOnStraddle
        {
            get { return this._playerOnStraddle; }
            set { this._playerOnStraddle = value; }
        }

        /// <summary>
        /// Является ли игрок который делает пост 'ББ' - рыбой
        /// </summary>
        [Initial]
        public bool IsFishOnBb
        {
            get { return this._isFishOnBb; }
            set { this._isFishOnBb = value; }
        }

        /// <summary>
        /// Является ли игрок который делает пост 'СБ' - рыбой
        /// </summary>
        [Initial]
        public bool IsFishOnSb
        {
            get { return this._isFishOnSb; }
            set { this._isFishOnSb = value; }
        }

        [Initial]
        public PlayerInHand HeroPlayerByConfig
        {
            get { return this._heroPlayerByConfig; }
            set { this._heroPlayerByConfig = value; }
        }

        /// <summary>
        /// Кол-во незасплитоавнных и невылетевших игроков
        /// </summary>
        [Dynamic]
        public int PlayersLeftCount
        {
            get { return this._playersLeftCount; }
            set { this._playersLeftCount = value; }
        }

        /// <summary>
        /// Игрок, если он сел за стол, а потом автоматически ушел в саут
        /// </summary>
        [Initial]
        public PlayerInHand HeroPlayerSitOuted
        {
            get { return this._heroPlayerSitOuted; }
            set { this._heroPlayerSitOuted = value; }
        }

        /// <summary>
        /// Клиент покерной программы
        /// </summary>
        [Initial]
        public SideSoftware SideSoftware
        {
            get { return this._sideSoftware; }
            set { this._sideSoftware = value; }
        }

        /// <summary>
        /// Первый игрок который действовал в текущем круге
        /// </summary>
        [Initial]
        public PlayerInHand FirstPlayerToAct
        {
            get { return this._firstPlayerToAct; }
            set { this._firstPlayerToAct = value; }
        }

        /// <summary>
        /// Имеет ли единственное сравнения после всех аллинов
        /// </summary>
        [Final]
        public bool HasAllinComparison
        {
            get { return this._hasAllinComparison; }
            set { this._hasAllinComparison = value; }
        }

        /// <summary>
        /// Комиссия клуба
        /// </summary>
        [Final]
        public double Rake
        {
            get { return this._rake; }
            set { this._rake = value; }
        }

        /// <summary>
        /// Раздача разыграна 2 раза(RunItTwice RIT)
        /// </summary>
        [Final]
        public bool ContainsRunItTwice
        {
            get { return this._containsRunItTwice; }
            set { this._containsRunItTwice = value; }
        }

        /// <summary>
        /// Содержит данные о карточном столе во время RIT
        /// </summary>
        [Final]
        public RunItTwiceBoard RunItTwiceBoard
        {
            get { return this._runItTwiceBoard; }
            set { this._runItTwiceBoard = value; }
        }

        /// <summary>
        /// Данные о турнире
        /// </summary>
        [Final]
        public HandTournamentInfo TournamentInfo
        {
            get { return this._tournamentInfo; }
            set { this._tournamentInfo = value; }
        }

        /// <summary>
        /// Номер стола на котором происходит раздача
        /// </summary>
        [Initial]
        public int? TableNumber
        {
            get { return this._tableNumber; }
            set { this._tableNumber = value; }
        }

        /// <summary>
        /// Позиция первого рейзера перед флопом
        /// Если рейза не было то это значение равно null
        /// </summary>
        [Dynamic]
        public Positions? PositionOfFirstRaiser
        {
            get { return this._positionOfFirstRaiser; }
            set { this._positionOfFirstRaiser = value; }
        }

        /// <summary>
        /// Computed on every read rather than stored: true only when the room is PokerStars, the
        /// table has exactly 3 seats and the hand is a tournament, so a 3-seat cash table or a
        /// 6-seat tourney both give false.
        /// </summary>
        public bool IsSpinNGo
        {
            get { return Room == Rooms.PokerStars && TableSize == 3 && IsTourney; }
        }

        /// <summary>
        /// No Initial, Dynamic or Final attribute; a plain stored reference.
        /// </summary>
        public DynamicMessagesSequence DynamicMessage
        {
            get { return this._dynamicMessage; }
            set { this._dynamicMessage = value; }
        }

        /// <summary>
        /// Применяется для избежания повторного расчета при истории
        /// </summary>
        public bool IsProcessed
        {
            get { return this._isProcessed; }
            set { this._isProcessed = value; }
        }

        /// <summary>
        /// HH пришло с анонимного стола
        /// </summary>
        [Initial]
        public bool IsAnonimousTable
        {
            get { return this._isAnonimousTable; }
            set { this._isAnonimousTable = value; }
        }

        /// <summary>
        /// Тип конвертера из которого спарсилось HH
        /// </summary>
        [Initial]
        public HhConverters? Converter
        {
            get { return this._converter; }
            set { this._converter = value; }
        }

        /// <summary>
        /// От какого клиента фактически пришло HH
        /// </summary>
        [Initial]
        public Rooms HhFormatRoom
        {
            get { return this._hhFormatRoom; }
            set { this._hhFormatRoom = value; }
        }

        /// <summary>
        /// Если вышли аллины а потом пошли автоматические блайнды
        /// </summary>
        public bool IsAutoAllinAfterBlinds
        {
            get { return this._isAutoAllinAfterBlinds; }
            set { this._isAutoAllinAfterBlinds = value; }
        }

        /// <summary>
        /// Derived on each read: false for any tournament hand and for the PokerMaster room, true
        /// otherwise; e.g. a PokerStars cash hand gives true.
        /// </summary>
        public bool HasRake
        {
            get { return !IsTourney && !(Room == Rooms.PokerMaster); }
        }

        /// <summary>
        /// Any hand that is not Texas Hold'em is reported as Omaha; no other game value can come
        /// out of this getter.
        /// </summary>
        public PokerGames PokerGame
        {
            get { return IsTexasHoldem ? PokerGames.TexasHoldem : PokerGames.Omaha; }
        }

        /// <summary>
        /// Overwrites the hand's fields from a parse result. Nullable inputs fall back to 0, false
        /// or another default, so later code can rely on non-null values for these fields.
        /// </summary>
        private void FillFromHandParseResult(HandParseResult parsedHh)
        {
            this.Room = parsedHh.Room;
            this.HH = parsedHh.Hh;
            // A missing play date becomes the current local time at the moment of parsing, not the
            // time the hand was played.
            this.DatePlayed = parsedHh.DatePlayed ?? DateTime.Now;

            this.GameNumber = parsedHh.GameNumber;
            // Missing blind and straddle amounts become 0; SBAmount must be set before anything
            // that reads it, and BBAmount before CapAmount below.
            this.SBAmount = parsedHh.SBAmount ?? 0;
            this.BBAmount = parsedHh.BBAmount ?? 0;
            this.Straddle = parsedHh.Straddle ?? 0;

            // Copied as parsed with no fallback, unlike the blind amounts above.
            this.BigBetAmount = parsedHh.BigBetAmount;
            this.SmallBetAmount = parsedHh.SmallBetAmount;

            this.Ante = parsedHh.Ante ?? 0;
            // Tournament hands always use Chips whatever currency was parsed. Otherwise a parsed
            // currency is used unless it is absent or Undefined, in which case Dollar is chosen;
            // e.g. IsTourney null with Currency Undefined gives Dollar.
            this.Currency = parsedHh.IsTourney == true
                ? Currencies.Chips
                : (parsedHh.Currency.HasValue && parsedHh.Currency.Value != Currencies.Undefined ? parsedHh.Currency.Value : Currencies.Dollar);
            TableNumber = parsedHh.TableNumber;
            // Cap is twenty big blinds, e.g. BBAmount 0.5 gives 10; if the big blind was missing
            // it is 0 and so is the cap.
            CapAmount = BBAmount * 20;
            // A parsed table size wins; only when it is null is the size estimated from the parse
            // result.
            TableSize = parsedHh.TableSize ?? EstimateTableSize(parsedHh);
            TableName = parsedHh.TableName;
            // Both lists are rebuilt from the parse data, replacing any previous Players and
            // StreetDatas; the hero lookup below depends on Players being filled first.
            Players = parsedHh.PlayersParseData.ToList(PlayerInHand.FromParsedData);
            StreetDatas = parsedHh.StreetsParseData.ToList(StreetData.FromParsedData);
            // Hero presence is decided solely by whether a hero name was parsed, not by scanning
            // the players.
            HasHero = parsedHh.HeroName != null;
            Heroname = parsedHh.HeroName;
            // First throws if a hero name exists but no converted player has IsHero set, so the
            // parse data must mark the hero among its players.
            if (HasHero)
                HeroPlayer = Players.First(p => p.IsHero);

            // Each missing game-type flag defaults to false, so an unparsed IsOmaha counts as not
            // Omaha.
            IsTourney = parsedHh.IsTourney ?? false;
            IsOmaha = parsedHh.IsOmaha ?? false;
            IsLimit = parsedHh.IsLimit ?? false;
            IsZoom = parsedHh.IsZoom ?? false;
            IsCap = parsedHh.IsCap ?? false;
            IsPotLimit = parsedHh.IsPotLimit ?? false;
            // A missing button seat becomes seat 0.
            ButtonSeatNmb = parsedHh.ButtonSeatNmb ?? 0;
            IsAnonimousTable = parsedHh.IsAnonimousTable ?? false;
            ContainsRunItTwice = parsedHh.ContainsRunItTwice ?? false;
            // The board is built only when the run-it-twice flag is true; otherwise this method
            // leaves RunItTwiceBoard unassigned.
            if (ContainsRunItTwice)
                RunItTwiceBoard = new RunItTwiceBoard(parsedHh.RunItTwiceFirstBoard, parsedHh.RunItTwiceSecondBoard, parsedHh.RunItTwiceStreet);

            Converter = parsedHh.Converter;
            HhFormatRoom = parsedHh.HhFormatRoom;

            // Receives the parsed table size, which may be null, rather than the estimated
            // TableSize set above.
            TournamentInfo = HandTournamentInfo.FromParsedData(parsedHh.TournamentInfo, parsedHh.TableSize);

            // Runs after IsPotLimit was copied, so for Omaha it overrides a parsed false; moving
            // it above that assignment would let the parsed value win again.
            if (IsOmaha)
                IsPotLimit = true;
        }
    }
}
