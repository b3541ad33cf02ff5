/*
 * Keeps an in-memory table of players, keyed by nickname and room, with their winnings summaries
 * and running counts of tournament and cash hands. Reload rebuilds it from the player_pdi table.
 * The event handlers wired up in the constructor update it as hands and tournament summaries are
 * imported, and clear it when statistics are cleared. Money seen in a tournament's hands is kept
 * per tournament and nickname, so that when the tournament's summary arrives it can be rolled back
 * and not counted twice. Every handler and most readers take lockObject, so imports and queries do
 * not interleave.
 */
namespace ZenreVex.Database
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using global::Common;
    using Gurock.SmartInspect;

    using ZenreVex.Common;
    using ZenreVex.DataModel;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.ParseAndProcess.Entities;
    using ZenreVex.Poker;
    using ZenreVex.Telemetry;

    using Microsoft.ApplicationInsights;
    using Npgsql;
    using static global::Common.QueryExtensions;

    /// <summary>
    /// Reads player database and returns players list.
    /// </summary>
    public class PlayersRepository
    {
        /// <summary>
        /// Holds the same objects as the values of playersGuidIndex, in a separately sortable
        /// order; both are refilled together in Reload and grown together when a new player
        /// appears.
        /// </summary>
        private List<PlayerHandsData> Players = new List<PlayerHandsData>();

        /// <summary>
        /// Main lookup, one entry per nickname and room; rows or events for a player already
        /// present are merged into the existing object with Add.
        /// </summary>
        readonly Dictionary<NicknameRoom, PlayerHandsData> playersGuidIndex = new Dictionary<NicknameRoom, PlayerHandsData>();
        /// <summary>
        /// Ids of tournaments whose summary has been applied; once an id is here, further hands of
        /// that tournament add only hand counts and bounties.
        /// </summary>
        readonly HashSet<long> AddedTournaments = new HashSet<long>();
        /// <summary>
        /// Tournament id, then nickname, then money summed from that tournament's hands, which
        /// OnTournamentResult uses to roll back what the summary counts again.
        /// </summary>
        readonly Dictionary<long, Dictionary<string, TourneySummaryData>> summaryDatas = new Dictionary<long, Dictionary<string, TourneySummaryData>>();

        readonly ProcessedSummariesProvider summariesProvider = Workflow.Get<ProcessedSummariesProvider>();

        /// <summary>
        /// Lock object
        /// </summary>
        private readonly object lockObject = new object();

        public event Action<PlayerHandsData> PlayerUpdated;
        public bool IsLoaded;

        public int TourneyHandsCount;

        public int CashHandsCount;

        /// <summary>
        /// Ties count as cash, so an empty repository with both counters at 0 reports true.
        /// </summary>
        public bool CashHandsMoreThanTournaments
        {
            get => this.CashHandsCount >= this.TourneyHandsCount;
        }

        public PlayersRepository()
        {
            // Each of these handlers takes lockObject, directly or through Reload, before touching
            // the collections.
            Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(OnNewHand);
            Workflow.EventAggregator.GetEvent<Import.TournamentSummaryAutoImported>().Subscribe(OnTournamentResult);
            Workflow.EventAggregator.GetEvent<Import.StatisticsCleared>().Subscribe(OnStatisticsCleared);
            Workflow.EventAggregator.GetEvent<Import.ManualImportStopped>().Subscribe(OnReloadRequested);
        }

        public int PlayersCount
        {
            get { return playersGuidIndex.Values.Count; }
        }
#region Public methods

        /// <summary>
        /// IsLoaded is set only here, after Reload, which is what WaitUntilLoaded polls for;
        /// calling Reload alone does not set it.
        /// </summary>
        public void Load()
        {
            this.Reload();
            IsLoaded = true;
            // Up to three players are fetched; a missing second or third player is reported to
            // telemetry as 0 hands.
            var players = GetMostActivePlayers(3).ToList();
            if (players.Count > 0)
            {

            Telemetric.Main?.TrackMetric(TeleMetrics.FirstActivePlayerHandsCount, players[0].HandsCount);
            Telemetric.Main?.TrackMetric(TeleMetrics.SecondActivePlayerHandsCount, players.Count > 1 ? players[1].HandsCount : 0);
            Telemetric.Main?.TrackMetric(TeleMetrics.ThirdActivePlayerHandsCount, players.Count > 2 ? players[2].HandsCount : 0);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnReloadRequested(object e)
        {
            this.Reload();
        }

        /// <summary>
        /// Загружает/перезагружает список игроков из БД/
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Reload()
        {
            lock (this.lockObject)
            {
                // All indexes and both counters are reset before reading, so a reload replaces the
                // state instead of adding to it.
                Players.Clear();
                playersGuidIndex.Clear();
                AddedTournaments.Clear();
                summaryDatas.Clear();
                TourneyHandsCount = 0;
                CashHandsCount = 0;

                // Column 0 is the room id, column 1 the nickname and column 2 the serialized
                // winnings summary, which ProtoHelper deserializes.
                foreach (PlayerHandsData pd in QueryExtensions.ExecuteQuery(
                    "select room_id, nickname, winnings_summary" +
                    " from player_pdi",
                    dr => new PlayerHandsData
                    {
                        Player = dr[1].ToString().ToNicknameRoom((Rooms)dr[0].ToInt()),
                        WinningsSummary = ProtoHelper.Deserialize<PlayerWinningsSummary>((byte[])dr[2])
                    }))
                {
                    // Two rows that map to the same nickname and room are merged into one player
                    // instead of failing on a duplicate key.
                    if (playersGuidIndex.TryGetValue(pd.Player, out PlayerHandsData player))
                    {
                        player.Add(pd);
                    }
                    else
                    {
                        this.playersGuidIndex.Add(pd.Player, pd);
                    }

                    // The counters sum the hand counts stored in every row, including rows that
                    // were merged above.
                    TourneyHandsCount += pd.WinningsSummary.TournamentsWinData.HandsCount;
                    CashHandsCount += pd.WinningsSummary.CashWinData.HandsCount;
                }

                Players = this.playersGuidIndex.Values
                                               .ToList();
                Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Publish(this);
                return Players.Count;
            }
        }

        /// <summary>
        /// Gets the most active players.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        public IEnumerable<PlayerHandsData> GetMostActivePlayers(int count)
        {
            lock (this.lockObject)
            {
                // The key is negated, so in ascending order players with more hands come first;
                // the sort reorders the shared Players list in place.
                Players.SortBy(x => -x.HandsCount);
                // Take is lazy, so the elements are produced when the caller enumerates the
                // result.
                return Players.Take(count);
            }
        }

        /// <summary>
        /// Gets player's info by nickname
        /// </summary>
        /// <param name="player"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerHandsData GetPlayer(NicknameRoom player)
        {
            lock (this.lockObject)
            {
                // Callers such as OnNewHand treat a null result as a player that is not yet known.
                return playersGuidIndex.GetValue(player);
            }
        }

        /// <summary>
        /// Возвращает игрока с максимальным количеством рук в базе. 
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerHandsData GetMostActivePlayer()
        {
            lock (this.lockObject)
            {
                return Players.WithMaxValue(x => x.HandsCount);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NicknameRoom GetMostActivePlayer(IEnumerable<NicknameRoom> players)
        {
            // Each name is looked up through GetPlayer, which takes the lock once per name;
            // unknown names count as 0 hands.
            return players.WithMaxValue(a => GetPlayer(a)?.HandsCount ?? 0);
        }

        public IEnumerable<PlayerHandsData> GetAllPlayers()
        {
            lock (this.lockObject)
            {
                // In an iterator the lock is taken when enumeration starts and held until it ends
                // or the enumerator is disposed, so a caller that stops early should dispose it.
                foreach (var player in this.Players)
                {
                    yield return player;
                }
            }
        }

        public int GetPlayersCount()
        {
            lock (this.lockObject)
            {
                return this.Players.Count;
            }
        }

#endregion

#region Add new list of data

        /// <summary>
        /// Tournament money for one nickname taken from hands, kept in the currency of the first
        /// hand that reported it.
        /// </summary>
        private class TourneySummaryData
        {
            public double Prizes;
            public double Bounties;
            public double BuyIns;
            public Currencies Currency;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewHand(Hand hand)
        {
            lock (this.lockObject)
            {
                // Each seat in the hand is handled on its own: the player is added or merged,
                // listeners are told, and then any tournament money is recorded.
                foreach (PlayerInHand ph in hand.Players)
                {
                    NicknameRoom nr = ph.Nickname.ToNicknameRoom(hand.Room);

                    PlayerHandsData pd = playersGuidIndex.GetValue(nr);

                    PlayerWinningsSummary wins = PlayerWinningsSummary.FromPlayerInHand(ph, hand);

                    // A player seen for the first time is added to both Players and the index, so
                    // the two stay in step.
                    if (pd == null)
                    {
                        pd = new PlayerHandsData { Player = nr, WinningsSummary = wins };
                        Players.Add(pd);
                        this.playersGuidIndex.Add(nr, pd);
                    }
                    else
                    {
                        //Bounty может прийти раньше, чем будет обработано само завершение турнира, поэтому тут обрабатывается вариант, что мы либо уже обработали этот турнамент
                        //или summary уже давно попарсено в базе.
                        if (hand.IsTourney && hand.TournamentInfo != null &&
                            (AddedTournaments.Contains(hand.TournamentInfo.TournamentId) ||
                            summariesProvider.IsSummaryBuilt(hand.TournamentInfo.TournamentId)))
                        {
                            // Here the tournament's money is already counted from its summary, so
                            // only the hand and any bounty are added instead of merging the whole
                            // per-hand summary.
                            pd.WinningsSummary.TournamentsWinData.HandsCount++;

                            if (ph.TournamentInfo.Bounty > 0)
                            {
                                pd.WinningsSummary.TournamentsWinData.AddBounty(ph.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
                            }
                        }
                        else
                        {
                            pd.Add(new PlayerHandsData { Player = nr, WinningsSummary = wins });
                        }
                    }

                    // Listeners are raised inside the lock, so a handler that blocks on another
                    // thread taking this lock would stall the import.
                    this.PlayerUpdated?.Invoke(pd);

                    // Cash hands, and tournament hands without tournament info, have nothing to
                    // record for a later summary rollback.
                    if (!hand.IsTourney || hand.TournamentInfo == null)
                    {
                        continue;
                    }

                    // Per-nickname money from hands is kept by tournament id so a later summary
                    // can roll it back and not count it twice; values from every hand are summed
                    // for each nickname.
                    if (wins.TournamentsWinData.Prizes > 0 || wins.TournamentsWinData.BuyIns > 0 || wins.TournamentsWinData.Bounties > 0)
                    {
                        // The per-tournament dictionary is created on first use, so the first hand
                        // with money for a tournament adds its entry.
                        Dictionary<string, TourneySummaryData> tourneyData = summaryDatas.GetOrCreate(hand.TournamentInfo.TournamentId, null);
                        TourneySummaryData existing = tourneyData.GetValue(nr.Nickname);
                        if (existing == null)
                        {
                            tourneyData.AddOrSet(nr.Nickname, new TourneySummaryData
                                    {
                                        Prizes = wins.TournamentsWinData.Prizes,
                                        Bounties = wins.TournamentsWinData.Bounties,
                                        BuyIns = wins.TournamentsWinData.BuyIns,
                                        Currency = wins.TournamentsWinData.Currency
                                    });
                        }
                        else
                        {
                            // Later amounts are converted into the currency of the stored entry;
                            // for example, stored BuyIns 10 in currency A plus a hand reporting 5
                            // in currency B gives 10 plus 5 converted from B to A.
                            Currencies from = wins.TournamentsWinData.Currency;
                            existing.Prizes += CurrencyExtensions.ConvertCurrencies(wins.TournamentsWinData.Prizes, from, existing.Currency);
                            existing.Bounties += CurrencyExtensions.ConvertCurrencies(wins.TournamentsWinData.Bounties, from, existing.Currency);
                            existing.BuyIns += CurrencyExtensions.ConvertCurrencies(wins.TournamentsWinData.BuyIns, from, existing.Currency);
                        }
                    }
                }

                // The global counters go up once per hand, after all of its seats are processed.
                if (hand.IsTourney)
                {
                    TourneyHandsCount++;
                }
                else
                {
                    CashHandsCount++;
                }
            }
        }

        #endregion Add new list of data

        #region Tourney Result

        private void OnTournamentResult(TournamentSummaryParseData summary)
        {
            // A null summary throws before the lock is taken, so nothing has changed when the
            // exception is raised.
            if (summary == null)
                throw new ArgumentNullException(nameof(summary));

            lock (this.lockObject)
            {
                if (summary.PlayerDatas != null)
                {
                    // Hand-derived money for this tournament, or null if no hand of it carried
                    // prizes, buy-ins or bounties.
                    Dictionary<string, TourneySummaryData> currentSummaryData = summaryDatas.GetValue(summary.TournamentId);

                    foreach (PlayerTournamentSummaryParseData player in summary.PlayerDatas)
                    {
                        NicknameRoom nr = player.Nickname.ToNicknameRoom(summary.Room);

                        PlayerHandsData p = playersGuidIndex.GetValue(nr);
                        // Built for every player even when merging, because its currency is later
                        // the target of the rollback conversion.
                        PlayerHandsData newP = new PlayerHandsData { Player = nr, WinningsSummary = PlayerWinningsSummary.FromTournamentSummary(player, summary) };
                        if (p == null)
                        {
                            Players.Add(p = newP);
                            this.playersGuidIndex.Add(nr, p);
                        }
                        else
                        {
                            p.Add(newP);
                        }

                        // When the cache holds statistics for this player, its tournament data
                        // replaces the merged figures entirely, and the rollback below is skipped.
                        PlayerStatisticsData res = Workflow.Get<PsdCache>()
                                                    .FindItem(nr);
                        if (res != null)
                        {
                            // A clone is assigned so that later changes to this player do not
                            // alter the cached object.
                            p.WinningsSummary.TournamentsWinData = res.WinnningsSummary.TournamentsWinData.Clone();
                        }
                        else if (currentSummaryData != null)
                        {
                            TourneySummaryData currentSummary = currentSummaryData.GetValue(nr.Nickname);
                            if (currentSummary != null)
                            {
                                Currencies first = currentSummary.Currency;
                                Currencies second = newP.WinningsSummary.TournamentsWinData.Currency;

                                // Prize money minus bounties and the buy-ins from hands are taken
                                // back, converted into the summary's currency; for example, hands
                                // with Prizes 100, Bounties 20 and BuyIns 10 give
                                // RollbackTournament(80, 10, 0).
                                p.WinningsSummary.TournamentsWinData.RollbackTournament(CurrencyExtensions.ConvertCurrencies(currentSummary.Prizes - currentSummary.Bounties, first, second),
                                                                                        CurrencyExtensions.ConvertCurrencies(currentSummary.BuyIns, first, second), 0);
                            }
                        }

                        this.PlayerUpdated?.Invoke(p);
                        // Added once per player; the set ignores repeats, and from here on
                        // OnNewHand treats this tournament as already summarized.
                        AddedTournaments.Add(summary.TournamentId);
                    }
                }
            }
        }

        #endregion Tourney Result

        #region Other

        /// <summary>
        /// Проверяет, есть ли указанный игрок в базе
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsPlayer(NicknameRoom player)
        {
            lock (this.lockObject)
            {
                return playersGuidIndex.ContainsKey(player);
            }
        }

        /// <summary>
        /// Ждет пока список игроков полностью загрузится и затем продолжает дальнейшую работу
        /// важно: при условии, что он в другом потоке загружается
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WaitUntilLoaded()
        {
            // Polls every 10 ms on the calling thread; if Load is never called, this loop never
            // ends.
            while (!this.IsLoaded)
            {
                System.Threading.Thread.Sleep(10);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatisticsCleared()
        {
            LogSessions.Main.EnterMethod("PlayersRepository.OnStatisticsCleared");
            lock (this.lockObject)
            {
                // Empties the player collections and tournament bookkeeping so the next hands or
                // reload start from nothing.
                Players.Clear();
                playersGuidIndex.Clear();
                AddedTournaments.Clear();
                summaryDatas.Clear();
            }
            LogSessions.Main.LeaveMethod("PlayersRepository.OnStatisticsCleared");
        }

        /// <summary>
        /// Takes the event's payload argument and forwards to the parameterless overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatisticsCleared(object e)
        {
            this.OnStatisticsCleared();
        }

        #endregion
    }
}
