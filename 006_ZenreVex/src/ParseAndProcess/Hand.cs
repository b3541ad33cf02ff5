namespace ZenreVex.ParseAndProcess
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using DynamicAttribute = ZenreVex.Common.DynamicAttribute;
    using System.Text;
    using Common;
    using Database;
    using Hud;
    using Model;
    using Poker;

    public partial class Hand
    {
        /// <summary>
        /// Хелпер парсинга
        /// </summary>
        private static readonly ParseHelper ParseHelper;

        /// <summary>
        /// Хелпер для регистраций ников
        /// </summary>
        private static readonly IRegHelper regHelper;

        /// <summary>
        /// Результат парсинга игрового процесса
        /// </summary>
        [LogIgnore]
        public HandParseResult ParseResult { get; set; }

        /// <summary>
        /// Игровой румин в котором игрался этот хенд
        /// </summary>
        [Initial]
        public Rooms Room { get; set; }

        /// <summary>
        /// Количество игроков которое участвует в раздаче из расчёта после префлоп
        /// </summary>
        [Dynamic]
        public int ActivePlayersCount { get; set; }

        /// <summary>
        /// Приблизительное количество игроков, которые будут участвовать в следующей раздаче
        /// </summary>
        public int EstimatedActivePlayersCountInNextHand { get; set; }

        /// <summary>Валюта в которой был хенд</summary>
        [Initial]
        public Currencies Currency { get; set; }

        /// <summary>
        /// Размер анте в Relevant валюте
        /// </summary>
        [Initial]
        public double Ante { get; set; }

        /// <summary>
        /// Размер анте в ББ
        /// </summary>
        public double AnteInBb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is plain double division, so it never throws. A BBAmount of 0 yields
                // Infinity, or NaN when Ante is also 0. For example, Ante 0.5 with BBAmount 2
                // gives 0.25.
                return Ante / BBAmount;
            }
        }

        /// <summary>Был ли ante в раздаче</summary>
        public bool HasAnte
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The 0.001 threshold absorbs floating-point residue. Any ante of 0.001 or less
                // counts as no ante, even if it is not exactly zero.
                return Ante > 0.001;
            }
        }

        /// <summary>
        /// Размер большого блайнда в Relevant валюте
        /// </summary>
        [Initial]
        public double BBAmount { get; set; }

        /// <summary>
        /// Размер большого блайнд в Relevant Currency.
        /// </summary>
        public double BBAmountInRelevantCurrency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only Indian Rupee and Yuan are rescaled, each by a fixed factor. Every other
                // currency returns BBAmount unchanged, so comparisons across currencies hold only
                // for the ones listed here.
                if (Currency == Currencies.IndianRupee)
                {
                    // For example, a BBAmount of 100 gives 100 * 0.015151515151515152 ≈ 1.515.
                    return BBAmount * 0.015151515151515152;
                }
                else if (Currency == Currencies.Yuan)
                {
                    // For example, a BBAmount of 10 gives 10 * 0.15082956259426847 ≈ 1.508.
                    return BBAmount * 0.15082956259426847;
                }
                else
                {
                    return BBAmount;
                }
            }
        }

        /// <summary>
        /// Размер straddle'а в Relevant валюте
        /// </summary>
        [Initial]
        public double Straddle { get; set; }

        /// <summary>Была ли straddle ставка</summary>
        public bool HasStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The same 0.001 tolerance as HasAnte applies, so a straddle of 0.001 or less is
                // treated as absent.
                return Straddle > 0.001;
            }
        }

        /// <summary>
        /// Минимальная ставка префлоп - straddle либо BB
        /// </summary>
        public double PreflopBigBet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The straddle replaces the BB only when HasStraddle is true. For example,
                // Straddle 4 with BBAmount 2 gives 4, and Straddle 0 gives 2.
                return HasStraddle ? Straddle : BBAmount;
            }
        }

        /// <summary>
        /// Был ли straddle от героя
        /// </summary>
        [Initial]
        public bool IsHeroOnStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The null-conditional makes this false when there is no straddling player.
                return PlayerOnStraddle?.IsHero == true;
            }
        }

        /// <summary>
        /// Был ли straddle рыбы
        /// </summary>
        [Initial]
        public bool IsFishOnStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Any straddler who is not a reg counts as a fish. With no straddler this is
                // false, so it and IsRegOnStraddle can both be false but never both true.
                return PlayerOnStraddle != null && !PlayerOnStraddle.IsReg;
            }
        }

        /// <summary>
        /// Был ли straddle рега
        /// </summary>
        [Initial]
        public bool IsRegOnStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is false both when there is no straddler and when the straddler is not a
                // reg.
                return PlayerOnStraddle?.IsReg == true;
            }
        }

        /// <summary>
        /// Размер большой ставки
        /// </summary>
        [Initial]
        public double? BigBetAmount { get; set; }

        /// <summary>
        /// Размер малой ставки
        /// </summary>
        [Initial]
        public double? SmallBetAmount { get; set; }

        /// <summary>
        /// Борд раздачи в формате TcAgKd
        /// </summary>
        [Dynamic]
        public string Board { get; set; }

        /// <summary>
        /// Номер кнопки за столом (Использовать только для помощи в парсинге (в частности для патчей)
        /// </summary>
        [Initial]
        public int ButtonSeatNmb { get; set; }

        /// <summary>
        /// Размер кэпа
        /// </summary>
        [Initial]
        public double CapAmount { get; set; }

        /// <summary>
        /// Сумма всех чипов за столом
        /// </summary>
        [Initial]
        public double Chipsum { get; set; }

        /// <summary>
        /// Дата и время сыгранной раздачи (указанная в раздаче)
        /// </summary>
        [Initial]
        public DateTime DatePlayed { get; set; }

        /// <summary>
        /// Ник игрока - является ли он регом
        /// </summary>
        [Converter(typeof(DictionaryLogConverter<string, bool>))]
        [Initial]
        public Dictionary<string, bool> DicNickname_IsReg = new Dictionary<string, bool>();

        /// <summary>
        /// Итоговый размер банка в ББ
        /// </summary>
        [Final]
        public double FinalPotSizeInBB { get; set; }

        /// <summary>
        /// Итоговый размер банка
        /// </summary>
        [Final]
        public double FinalPotSize { get; set; }

        /// <summary>
        /// Сбросившие карты игроки
        /// </summary>
        [Converter(typeof(ListLogConverter))]
        [Dynamic]
        public List<PlayerInHand> FoldedPlayers = new List<PlayerInHand>();

        /// <summary>
        /// Номер раздачи
        /// </summary>
        [Initial]
        public long GameNumber { get; set; }

        /// <summary>
        /// Тип игры
        /// </summary>
        [Initial]
        public GameType GameType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reads through GameTypeOption without a null check, so this throws if
                // GameTypeOption has not been set.
                return GameTypeOption.GameType;
            }
        }

        /// <summary>
        /// Является ли раздача холдемом
        /// </summary>
        public bool IsTexasHoldem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Derived only from IsOmaha. Any hand not flagged as Omaha reports true here,
                // whatever GameType says.
                return !IsOmaha;
            }
        }

        /// <summary>
        /// Игровые условия в которых была игра
        /// </summary>
        [Initial]
        public GameTypeOption GameTypeOption { get; set; }

        /// <summary>
        /// Текст истории рук
        /// </summary>
        [LogIgnore]
        public StringBuilder HH { get; set; }

        /// <summary>
        /// Текст истории рук (получается строкой)
        /// </summary>
        [LogIgnore]
        public string HHString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null when HH has not been set, rather than an empty string.
                return this.HH?.ToString();
            }
        }

        /// <summary>
        /// Был ли среди игроков на столе играющий герой
        /// </summary>
        [Initial]
        public bool HasHero { get; set; }

        /// <summary>
        /// Известны ли карты в раздаче
        /// </summary>
        [Initial]
        public bool HasKnownCards { get; set; }

        /// <summary>
        /// Была ли в раздаче доигровка вскрытием карт
        /// </summary>
        [Dynamic]
        public bool HasShowDown { get; set; }

        /// <summary>
        /// Обхект героя или нулл
        /// </summary>
        [Initial]
        public PlayerInHand HeroPlayer { get; set; }

        /// <summary>
        /// Позиция героя за покерным столом
        /// </summary>
        [Initial]
        public Positions HeroPosition { get; set; }

        /// <summary>
        /// Ник героя
        /// </summary>
        [Initial]
        public string Heroname { get; set; }

        /// <summary>
        /// Приблизительная позиция героя в следующей раздаче
        /// </summary>
        [Final]
        public Positions HerosPositionInNextHand { get; set; }

        /// <summary>
        /// Идентификатор раздачи в базе данных
        /// </summary>
        [Initial]
        public int IdInDatabase { get; set; }

        /// <summary>
        /// Игра с кэпом
        /// </summary>
        [Initial]
        public bool IsCap { get; set; }

        /// <summary>
        /// Динамическая ли раздача
        /// </summary>
        [Initial]
        public bool IsDynamic { get; set; }

        /// <summary>
        /// Непроверенная живая раздача
        /// </summary>
        [Initial]
        public bool IsLiveUnverified;

        /// <summary>
        /// Ограниченная игра
        /// </summary>
        [Initial]
        public bool IsLimit { get; set; }

        /// <summary>
        /// Пот-лимитная игра
        /// </summary>
        [Initial]
        public bool IsPotLimit { get; set; }

        /// <summary>
        /// Живая (live) раздача
        /// </summary>
        [Initial]
        public bool IsLive { get; set; }

        /// <summary>
        /// Является ли раздача частичной
        /// </summary>
        [Initial]
        public bool IsPartial { get; set; }

        /// <summary>
        /// Омахова ли раздача
        /// </summary>
        [Initial]
        public bool IsOmaha { get; set; }

        /// <summary>
        /// Турнирная ли раздача
        /// </summary>
        [Initial]
        public bool IsTourney { get; set; }

        /// <summary>
        /// Зум ли эта раздача
        /// </summary>
        [Initial]
        public bool IsZoom { get; set; }

        /// <summary>
        /// Последнее действие в раздаче
        /// </summary>
        [Dynamic]
        public ActionInHand LastAction { get; set; }
    }
}
