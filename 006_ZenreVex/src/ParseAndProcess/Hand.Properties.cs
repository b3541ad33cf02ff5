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
        private Streets jqj;
        private Streets? jqk;
        private double jql;
        private List<PlayerInHand> jqm;
        private double jqn;
        private List<StreetData> jqo;
        private IntPtr jqp;
        private string jqq;
        private int jqr;
        private string jqs;
        private bool jqt;
        private bool jqu;
        private bool jqv;
        private int jqw;
        private bool jqx;
        private PlayerInHand jqy;
        private PlayerInHand jqz;
        private bool jra;
        private bool jrb;
        private PlayerInHand jrc;
        private int jrd;
        private PlayerInHand jre;
        private SideSoftware jrf;
        private PlayerInHand jrg;
        private bool jrh;
        private double jri;
        private bool jrj;
        private RunItTwiceBoard jrk;
        private HandTournamentInfo jrl;
        private int? jrm;
        private Positions? jrn;
        private DynamicMessagesSequence jro;
        private bool jrp;
        private bool jrq;
        private HhConverters? jrr;
        private Rooms jrs;
        private bool jrt;

        [Dynamic]
        public Streets LastStreet
        {
            get { return this.jqj; }
            set { this.jqj = value; }
        }

        [Dynamic]
        public Streets? LastStreetWithAction
        {
            get { return this.jqk; }
            set { this.jqk = value; }
        }

        /// <summary>
        /// Стоимость стола в M(количество больших блайндов умещающихся в эффективном стеке)
        /// Эффективный стек это наименьший стек среди игроков учавствующих в раздаче
        /// </summary>
        [Initial]
        public double M
        {
            get { return this.jql; }
            set { this.jql = value; }
        }

        /// <summary>
        /// Коллекция игроков в раздаче
        /// </summary>
        [Initial] [Converter(typeof(ListLogConverter))]
        public List<PlayerInHand> Players
        {
            get { return this.jqm; }
            set { this.jqm = value; }
        }

        /// <summary>
        /// Значение малого блайнда
        /// </summary>
        [Initial]
        public double SBAmount
        {
            get { return this.jqn; }
            set { this.jqn = value; }
        }

        /// <summary>
        /// Коллекция игровых кругов от префлопа до ривера
        /// </summary>
        [LogIgnore]
        public List<StreetData> StreetDatas
        {
            get { return this.jqo; }
            set { this.jqo = value; }
        }

        /// <summary>
        /// Хэндл окна стола
        /// </summary>
        [Initial]
        public IntPtr TableHwnd
        {
            get { return this.jqp; }
            set { this.jqp = value; }
        }

        /// <summary>
        /// Название стола в покерной программе
        /// </summary>
        [Initial]
        public string TableName
        {
            get { return this.jqq; }
            set { this.jqq = value; }
        }

        /// <summary>
        /// Кол-во возможных игроков за столом
        /// </summary>
        [Initial]
        public int TableSize
        {
            get { return this.jqr; }
            set { this.jqr = value; }
        }

        /// <summary>
        /// Название окна стола
        /// </summary>
        [Initial]
        public string TableTitle
        {
            get { return this.jqs; }
            set { this.jqs = value; }
        }

        [Dynamic]
        public bool SomebodyDidVip
        {
            get { return this.jqt; }
            set { this.jqt = value; }
        }


        [Dynamic]
        public bool IsInInitialState
        {
            get { return this.jqu; }
            set { this.jqu = value; }
        }

        public bool IsStartupDynamicHand
        {
            get { return this.jqv; }
            set { this.jqv = value; }
        }

        /// <summary>
        /// Финальное признанное приложением кол-во игроков в следующей раздаче
        /// </summary>
        [Final]
        public int EstimatedPlayersCountInNextHand
        {
            get { return this.jqw; }
            set { this.jqw = value; }
        }

        /// <summary>
        /// Кто-то сделал пост ББ вне очереди
        /// </summary>
        [Initial]
        public bool SomebodyPostedBbOutOfQueue
        {
            get { return this.jqx; }
            set { this.jqx = value; }
        }

        /// <summary>
        /// Игрок который сделал пост ББ
        /// </summary>
        [Initial]
        public PlayerInHand PlayerOnBB
        {
            get { return this.jqy; }
            set { this.jqy = value; }
        }

        /// <summary>
        /// Игрок который делает страдл
        /// </summary>
        [Initial]
        public PlayerInHand PlayerOnStraddle
        {
            get { return this.jqz; }
            set { this.jqz = value; }
        }

        /// <summary>
        /// Является ли игрок который делает пост 'ББ' - рыбой
        /// </summary>
        [Initial]
        public bool IsFishOnBb
        {
            get { return this.jra; }
            set { this.jra = value; }
        }

        /// <summary>
        /// Является ли игрок который делает пост 'СБ' - рыбой
        /// </summary>
        [Initial]
        public bool IsFishOnSb
        {
            get { return this.jrb; }
            set { this.jrb = value; }
        }

        [Initial]
        public PlayerInHand HeroPlayerByConfig
        {
            get { return this.jrc; }
            set { this.jrc = value; }
        }

        /// <summary>
        /// Кол-во незасплитоавнных и невылетевших игроков
        /// </summary>
        [Dynamic]
        public int PlayersLeftCount
        {
            get { return this.jrd; }
            set { this.jrd = value; }
        }

        /// <summary>
        /// Игрок, если он сел за стол, а потом автоматически ушел в саут
        /// </summary>
        [Initial]
        public PlayerInHand HeroPlayerSitOuted
        {
            get { return this.jre; }
            set { this.jre = value; }
        }

        /// <summary>
        /// Клиент покерной программы
        /// </summary>
        [Initial]
        public SideSoftware SideSoftware
        {
            get { return this.jrf; }
            set { this.jrf = value; }
        }

        /// <summary>
        /// Первый игрок который действовал в текущем круге
        /// </summary>
        [Initial]
        public PlayerInHand FirstPlayerToAct
        {
            get { return this.jrg; }
            set { this.jrg = value; }
        }

        /// <summary>
        /// Имеет ли единственное сравнения после всех аллинов
        /// </summary>
        [Final]
        public bool HasAllinComparison
        {
            get { return this.jrh; }
            set { this.jrh = value; }
        }

        /// <summary>
        /// Комиссия клуба
        /// </summary>
        [Final]
        public double Rake
        {
            get { return this.jri; }
            set { this.jri = value; }
        }

        /// <summary>
        /// Раздача разыграна 2 раза(RunItTwice RIT)
        /// </summary>
        [Final]
        public bool ContainsRunItTwice
        {
            get { return this.jrj; }
            set { this.jrj = value; }
        }

        /// <summary>
        /// Содержит данные о карточном столе во время RIT
        /// </summary>
        [Final]
        public RunItTwiceBoard RunItTwiceBoard
        {
            get { return this.jrk; }
            set { this.jrk = value; }
        }

        /// <summary>
        /// Данные о турнире
        /// </summary>
        [Final]
        public HandTournamentInfo TournamentInfo
        {
            get { return this.jrl; }
            set { this.jrl = value; }
        }

        /// <summary>
        /// Номер стола на котором происходит раздача
        /// </summary>
        [Initial]
        public int? TableNumber
        {
            get { return this.jrm; }
            set { this.jrm = value; }
        }

        /// <summary>
        /// Позиция первого рейзера перед флопом
        /// Если рейза не было то это значение равно null
        /// </summary>
        [Dynamic]
        public Positions? PositionOfFirstRaiser
        {
            get { return this.jrn; }
            set { this.jrn = value; }
        }

        /// <summary>
        /// True only for three-handed PokerStars tournaments; depends on TableSize and IsTourney
        /// being filled first.
        /// </summary>
        public bool IsSpinNGo
        {
            get { return Room == Rooms.PokerStars && TableSize == 3 && IsTourney; }
        }

        public DynamicMessagesSequence DynamicMessage
        {
            get { return this.jro; }
            set { this.jro = value; }
        }

        /// <summary>
        /// Применяется для избежания повторного расчета при истории
        /// </summary>
        public bool IsProcessed
        {
            get { return this.jrp; }
            set { this.jrp = value; }
        }

        /// <summary>
        /// HH пришло с анонимного стола
        /// </summary>
        [Initial]
        public bool IsAnonimousTable
        {
            get { return this.jrq; }
            set { this.jrq = value; }
        }

        /// <summary>
        /// Тип конвертера из которого спарсилось HH
        /// </summary>
        [Initial]
        public HhConverters? Converter
        {
            get { return this.jrr; }
            set { this.jrr = value; }
        }

        /// <summary>
        /// От какого клиента фактически пришло HH
        /// </summary>
        [Initial]
        public Rooms HhFormatRoom
        {
            get { return this.jrs; }
            set { this.jrs = value; }
        }

        /// <summary>
        /// Если вышли аллины а потом пошли автоматические блайнды
        /// </summary>
        public bool IsAutoAllinAfterBlinds
        {
            get { return this.jrt; }
            set { this.jrt = value; }
        }

        /// <summary>
        /// Tournaments and PokerMaster hands are treated as having no rake.
        /// </summary>
        public bool HasRake
        {
            get { return !IsTourney && !(Room == Rooms.PokerMaster); }
        }

        /// <summary>
        /// Anything not Texas Hold'em is reported as Omaha.
        /// </summary>
        public PokerGames PokerGame
        {
            get { return IsTexasHoldem ? PokerGames.TexasHoldem : PokerGames.Omaha; }
        }

        /// <summary>
        /// Copies a parsed hand history into this hand; missing nullable values fall back to zero,
        /// false, the current time or a computed default, so later code never sees null for these
        /// fields.
        /// </summary>
        private void FillFromHandParseResult(HandParseResult parsedHh)
        {
            this.Room = parsedHh.Room;
            this.HH = parsedHh.Hh;
            // A missing play date falls back to the local time at parse, not the time the hand was
            // played.
            this.DatePlayed = parsedHh.DatePlayed ?? DateTime.Now;

            this.GameNumber = parsedHh.GameNumber;
            this.SBAmount = parsedHh.SBAmount ?? 0;
            this.BBAmount = parsedHh.BBAmount ?? 0;
            this.Straddle = parsedHh.Straddle ?? 0;

            this.BigBetAmount = parsedHh.BigBetAmount;
            this.SmallBetAmount = parsedHh.SmallBetAmount;

            this.Ante = parsedHh.Ante ?? 0;
            // Tournament hands are always counted in chips, whatever currency was parsed; for cash
            // games an absent or Undefined currency becomes Usd.
            this.Currency = parsedHh.IsTourney == true
                ? Currencies.Chips
                : (parsedHh.Currency.HasValue && parsedHh.Currency.Value != Currencies.Undefined ? parsedHh.Currency.Value : Currencies.Dollar);
            TableNumber = parsedHh.TableNumber;
            // The cap is fixed at 20 big blinds, e.g. a 0.50 big blind gives a cap amount of 10.
            CapAmount = BBAmount * 20;
            // When the history gives no table size it is estimated from the parsed data instead.
            TableSize = parsedHh.TableSize ?? EstimateTableSize(parsedHh);
            TableName = parsedHh.TableName;
            Players = parsedHh.PlayersParseData.ToList(PlayerInHand.FromParsedData);
            StreetDatas = parsedHh.StreetsParseData.ToList(StreetData.FromParsedData);
            HasHero = parsedHh.HeroName != null;
            Heroname = parsedHh.HeroName;
            // First throws if a hero name was parsed but no player is marked as hero, so the
            // parsed players must agree with the hero name.
            if (HasHero)
                HeroPlayer = Players.First(p => p.IsHero);

            // IsTourney is set only here, after Currency, so the currency choice reads the parsed
            // flag rather than this property.
            IsTourney = parsedHh.IsTourney ?? false;
            IsOmaha = parsedHh.IsOmaha ?? false;
            IsLimit = parsedHh.IsLimit ?? false;
            IsZoom = parsedHh.IsZoom ?? false;
            IsCap = parsedHh.IsCap ?? false;
            IsPotLimit = parsedHh.IsPotLimit ?? false;
            ButtonSeatNmb = parsedHh.ButtonSeatNmb ?? 0;
            IsAnonimousTable = parsedHh.IsAnonimousTable ?? false;
            ContainsRunItTwice = parsedHh.ContainsRunItTwice ?? false;
            // The run-it-twice board is built only when the flag is set; otherwise RunItTwiceBoard
            // keeps its previous value, which may be null.
            if (ContainsRunItTwice)
                RunItTwiceBoard = new RunItTwiceBoard(parsedHh.RunItTwiceFirstBoard, parsedHh.RunItTwiceSecondBoard, parsedHh.RunItTwiceStreet);

            Converter = parsedHh.Converter;
            HhFormatRoom = parsedHh.HhFormatRoom;

            // The raw parsed table size is passed here, not TableSize, so the tournament info sees
            // null when the size was estimated.
            TournamentInfo = HandTournamentInfo.FromParsedData(parsedHh.TournamentInfo, parsedHh.TableSize);

            // Omaha hands are always treated as pot limit, overriding the parsed pot-limit flag;
            // this must stay after the IsPotLimit assignment or it would be overwritten.
            if (IsOmaha)
                IsPotLimit = true;
        }
    }
}
