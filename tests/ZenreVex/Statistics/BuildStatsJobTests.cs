/*
 * Imports made-up PokerStars hand histories into a fresh local PostgreSQL database, builds their
 * statistics, and checks what each reader gets back: the per-player database rows, the HUD's view,
 * range reports, the filter editor's test run and the clearing of everything built. Each test
 * registers the services it needs in Workflow through Use, and Dispose undoes every registration.
 * Setup saves the filters, a filter group and a HUD profile as JSON files in the working
 * directory, then points the hands' game type at that profile; each test restores the game type in
 * its finally block. Within a test, ImportLightFromHh must store the hands before BuildStats is
 * given the unbuilt hands. The last test builds the filter graph and one hand's filter data
 * directly, with no import.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ClientServerCommon;
using Common;
using Moq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;
using CalsaLia.Tests.ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Statistics
{
    /// <summary>
    /// Statistics built as the import screen builds them: made-up PokerStars hands stored, then
    /// built into player_pdi for the filters of the game type's HUD profile (local PostgreSQL).
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class BuildStatsJobTests : LocalPostgresTests, System.IDisposable
    {
        /// <summary>
        /// {0} is the hand's digit, which ends both the hand number (#240000000001 to
        /// #240000000003) and the minute, and {1} is the button seat. The button moves from seat 3
        /// to 5, so the blinds and the first player to act change from hand to hand.
        /// </summary>
        private const string Header = "PokerStars Hand #24000000000{0}:  Hold'em No Limit ($0.10/$0.25 USD) - 2024/05/01 20:0{0}:00 ET\n"
            + "Table 'Test I' 6-max Seat #{1} is the button\n"
            + "Seat 1: Hero ($25 in chips)\nSeat 2: Alice ($25 in chips)\nSeat 3: Carl ($25 in chips)\nSeat 4: Bob ($25 in chips)\nSeat 5: Dana ($25 in chips)\n";

        // Hero opens and c-bets his top pair; Carl opens and checks the flop; Bob opens and c-bets.
        private static readonly string[] Hands =
        {
            string.Format(Header, 1, 3) + @"Bob: posts small blind $0.10
Dana: posts big blind $0.25
*** HOLE CARDS ***
Dealt to Hero [Kh Qh]
Hero: raises $0.50 to $0.75
Alice: folds
Carl: folds
Bob: folds
Dana: calls $0.50
*** FLOP *** [Kd 7s 2c]
Dana: checks
Hero: bets $1
Dana: folds
Uncalled bet ($1) returned to Hero
Hero collected $1.60 from pot
*** SUMMARY ***
Total pot $1.60 | Rake $0
Board [Kd 7s 2c]",
            string.Format(Header, 2, 4) + @"Dana: posts small blind $0.10
Hero: posts big blind $0.25
*** HOLE CARDS ***
Dealt to Hero [Ah 9h]
Alice: folds
Carl: raises $0.50 to $0.75
Bob: folds
Dana: folds
Hero: calls $0.50
*** FLOP *** [As 9c 4d]
Hero: checks
Carl: checks
*** TURN *** [As 9c 4d] [5s]
Hero: bets $1
Carl: folds
Uncalled bet ($1) returned to Hero
Hero collected $1.60 from pot
*** SUMMARY ***
Total pot $1.60 | Rake $0
Board [As 9c 4d 5s]",
            string.Format(Header, 3, 5) + @"Hero: posts small blind $0.10
Alice: posts big blind $0.25
*** HOLE CARDS ***
Dealt to Hero [Jd 4s]
Carl: folds
Bob: raises $0.50 to $0.75
Dana: folds
Hero: folds
Alice: calls $0.50
*** FLOP *** [Qc 8h 3s]
Alice: checks
Bob: bets $1
Alice: calls $1
*** TURN *** [Qc 8h 3s] [2d]
Alice: checks
Bob: checks
*** RIVER *** [Qc 8h 3s 2d] [Jc]
Alice: bets $2
Bob: folds
Uncalled bet ($2) returned to Alice
Alice collected $3.60 from pot
*** SUMMARY ***
Total pot $3.60 | Rake $0
Board [Qc 8h 3s 2d Jc]"
        };

        /// <summary>
        /// Undo actions collected by Use and UseOwnEvents, run in order by Dispose.
        /// </summary>
        private readonly List<System.Action> _unregister = new List<System.Action>();
        private Filter _openRaise, _cbet;
        private FilterGroup _topPair;
        private int _previousHudProfileId;

        /// <summary>
        /// The services the build reads, fresh for a new database.
        /// </summary>
        private void UseServices()
        {
            // Comes first, so every service below starts against the new, empty database.
            UseNewDatabase();
            Use(new FilterIdRepository());
            Use(new FilterGroupsIdRepository());
            Use(new HeroIdProvider());
            Use(new PlayersBaseStatsRepository());
            // Loaded, as DatabaseModule has it loaded: a tournament hand waits for the load.
            var tournaments = new TournamentInfoRepository();
            tournaments.Load();
            Use(tournaments);
            Use(new ProcessedSummariesProvider());
            var psdCache = new PsdCache();
            // Registered before AliasPsdCache, which is built on this same instance.
            Use(psdCache);
            Use(new AliasPsdCache(psdCache));
            Use(new FilterCheckProxyProvider());
            Use(new PreparedFiltersRepository());
            // A mock sender, so that no service reaching for the message sender makes a network
            // call.
            Use(new Mock<IEncryptedMessageSender>().Object);
        }

        /// <summary>
        /// The services, and the filters (an open raise and a flop c-bet sorted by a top-pair group)
        /// on the HUD profile of the hands' game type.
        /// </summary>
        private GameTypeOption Setup()
        {
            UseServices();
            string dir = Directory.GetCurrentDirectory();
            // Filters are saved as JSON files with the ".filter" extension in the current
            // directory, and the groups, HUD and popup profiles below follow the same pattern.
            var filters = new Repository<Filter>(new SaveLoadObjectJson(), dir, ".filter", dir);
            _openRaise = Filter.Create("Open raise").PlayerRaises.FirstNonFoldAction.Compile();
            _cbet = Filter.Create("Flop cbet").PlayerRaises.FirstNonFoldAction.Flop.PlayerBets.Compile();
            Filter topPair = Filter.Create("Top pair").FlopHand(HandValues.TopPair).Compile();
            // Fixed ids, so the HUD profile, the group link and the assertions can name each
            // filter.
            _openRaise.Id = 8101;
            _cbet.Id = 8102;
            topPair.Id = 8103;
            new[] { _openRaise, _cbet, topPair }.ToList().ForEach(filters.AddObject);
            Use(filters);
            _topPair = new FilterGroup { Id = 8201, Name = "Top pair", FilterId = topPair.Id };
            var groups = new Repository<FilterGroup>(new SaveLoadObjectJson(), dir, ".group", dir);
            groups.AddObject(_topPair);
            Use(groups);
            _cbet.GroupsIds.Add(_topPair.Id);

            var profiles = new Repository<HudProfile>(new SaveLoadObjectJson(), dir, ".hud", dir);
            // The profile's popup lists the open raise and the c-bet, the filters that statistics
            // are built for on this game type.
            profiles.AddObject(new HudProfile { Id = 8301, Name = "test", Popup = new Popup(new StatPage { StatPageItems =
                {
                    new StatPageItem { Content = new HandsContainer { FilterId = _openRaise.Id } },
                    new StatPageItem { Content = new HandsContainer { FilterId = _cbet.Id } }
                } }) });
            Use(profiles);
            Use(new Repository<PopupProfile>(new SaveLoadObjectJson(), dir, ".popup", dir));

            // All three hands share one header, so the first hand's game type is the game type of
            // all of them. Its old profile id is kept because the finally blocks put it back for
            // later tests.
            GameTypeOption gameType = Hand.FromHandHistory(Hands[0]).GameTypeOption;
            _previousHudProfileId = gameType.HudProfileId;
            gameType.HudProfileId = 8301;
            return gameType;
        }

        /// <summary>
        /// Registered for this test only: the next test gets its own.
        /// </summary>
        private void Use<T>(T instance) where T : class
        {
            Workflow.RegisterInstance(instance);
            // Registering null for the same T removes this test's instance, so the next test
            // cannot read it.
            _unregister.Add(() => Workflow.RegisterInstance<T>(null));
        }

        /// <summary>
        /// The class lists IDisposable itself, so the interface maps to this method rather than to
        /// the base's. The unregistering runs first, then the base's cleanup.
        /// </summary>
        public new void Dispose()
        {
            _unregister.ForEach(x => x());
            base.Dispose();
        }

        private static GameTypeStatData Statistics(string nickname)
        {
            return new PsdFromDatabaseProvider().GetPsd(nickname.ToNicknameRoom(Rooms.PokerStars))?.GameTypeDatas.Values.Single();
        }

        /// <summary>
        /// "none" means the player has no data for the filter at all, as with Dana's open raise
        /// when she was only ever in the blinds behind a raise.
        /// </summary>
        private static string CaseOpp(StatData statData) => statData == null ? "none" : statData.Cases + "/" + statData.Opportunities;

        [Fact]
        public void BuildingStatisticsWritesEachPlayersHandsWinningsAndFilterCounts()
        {
            GameTypeOption gameType = Setup();
            try
            {
                ImportHelper.ImportLightFromHh(Hands, CancellationToken.None, new LightImportObserver(), System.DateTime.MinValue);
                ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());

                // Winnings are the dollar results divided by the 0.25 big blind. Hero wins $0.85
                // in each of the first two hands and loses the $0.10 small blind in the third, for
                // $1.60, or 6.4. Bob loses $0.10 and $1.75, for -7.4.
                var expected = new Dictionary<string, (double won, string open, string cbet)>
                {
                    { "Hero", (6.4, "1/1", "1/1") },
                    { "Alice", (7.4, "0/1", "none") },
                    { "Carl", (-3, "1/2", "0/1") },
                    { "Bob", (-7.4, "1/1", "1/1") },
                    { "Dana", (-3.4, "none", "none") }
                };
                // Each of the five players was dealt in all three hands, so each player's
                // HandsCount is 3.
                foreach (var player in expected)
                {
                    GameTypeStatData data = Statistics(player.Key);
                    Assert.Equal(3, data.HandsCount);
                    Assert.Equal(player.Value.won, data.AmountWon, 3);
                    Assert.Equal(player.Value.open, CaseOpp(data.GetStatData(_openRaise.Id)));
                    Assert.Equal(player.Value.cbet, CaseOpp(data.GetStatData(_cbet.Id)));
                }

                // What the HUD reads (the game type with its subtypes), and the c-bet's top pair.
                PlayerStatisticsData hero = new PsdFromDatabaseProvider().GetPsd("Hero".ToNicknameRoom(Rooms.PokerStars));
                // 100 is Hero's single open out of one opportunity, as a percentage.
                Assert.Equal(100, hero.GetStatDataFull(_openRaise.Id, gameType.Id).StatValueDouble());
                Assert.Equal(_topPair.ShortId, hero.GetGameTypeDataFull(gameType.Id).GetStatData(_cbet.Id).PostflopDiagramData.HandsIds.Single().FilterGroupId);

                // A range report over the same hands: every player, or the players found.
                GameTypeStatData all = RangeReportBuildHelper.CalculateStats(new List<Filter> { _openRaise, _cbet }, true, null, null, gameType, CancellationToken.None);
                Assert.Equal(15, all.HandsCount);
                Assert.Equal("3/5", CaseOpp(all.GetStatData(_openRaise.Id)));
                Assert.Equal("2/3", CaseOpp(all.GetStatData(_cbet.Id)));
                var observer = new RangeReportBuildObserver(5);
                observer.OnFindingPlayersStarted();
                // false limits the report to the players in the set, here only Carl.
                GameTypeStatData carl = RangeReportBuildHelper.CalculateStats(new List<Filter> { _openRaise }, false,
                    new HashSet<NicknameRoom> { "Carl".ToNicknameRoom(Rooms.PokerStars) }, observer, gameType, CancellationToken.None);
                Assert.Equal(3, carl.HandsCount);
                Assert.Equal("1/2", CaseOpp(carl.GetStatData(_openRaise.Id)));
                // The observer counts Carl's three hands and his two open-raise opportunities
                // (hands 2 and 3).
                Assert.Equal(3, observer.HandsProcessed);
                Assert.Equal(2, observer.StatOpps);

                // A report's expression keeps the players it is true for over their statistics.
                var players = new PlayersRepository();
                // Reloaded after the build so the repository holds the new players that
                // FindPlayers looks through.
                players.Reload();
                Use(players);
                var report = new RangeReport { GameTypeOptionId = gameType.Id, Expression = new StatisticalExpression { Value = "[Open raise] > 60" } };
                // A report with an expression does not cover all players, so FindPlayers must test
                // each player.
                Assert.False(report.HitsAllPlayers());
                // Hero and Bob each opened 1/1 (100). Carl's 1/2 (50) and Alice's 0/1 fall below
                // 60, and Dana has no open-raise data.
                Assert.Equal(new[] { "Bob", "Hero" }, RangeReportBuildHelper.FindPlayers(report, CancellationToken.None, null).Select(x => x.Nickname).OrderBy(x => x));

                // The filter editor's test finds the same, hand by hand.
                var test = global::ZenreVex.FilterEditor.TestFilterSevice.Run(_cbet);
                Assert.Equal((3, 2), (test.HandsCount, test.Cases));
                // "+" marks a case. Carl's line has none because he checked the flop after
                // opening.
                Assert.Equal(new[] { "+ #240000000001 Hero (Bet)", "  #240000000002 Carl (Check)", "+ #240000000003 Bob (Bet)" }, test.Hits.Select(x => x.ToString()));

                // Clearing removes every player_pdi row, so no statistics are left to read for
                // Hero.
                UnbuiltHandsProvider.ClearAllStatistics();
                Assert.Equal(0, "SELECT count(*) FROM player_pdi".ExecuteInt());
                Assert.Null(Statistics("Hero"));
            }
            finally
            {
                gameType.HudProfileId = _previousHudProfileId;
            }
        }

        /// <summary>
        /// This test's own event bus, so only the objects it makes hear the events it raises.
        /// </summary>
        private void UseOwnEvents()
        {
            // The old aggregator is kept and put back by Dispose.
            var events = Workflow.EventAggregator;
            Workflow.EventAggregator = new Microsoft.Practices.Prism.Events.EventAggregator();
            _unregister.Add(() => Workflow.EventAggregator = events);
        }

        // The players repository reloads when the build ends; clearing empties it and the
        // statistics read through the cache, so the rebuild counts each hand once.
        [Fact]
        public void ClearingAfterAReadThenRebuildingGivesTheSameNumbersAndTheBuildListsNewPlayers()
        {
            UseOwnEvents();
            GameTypeOption gameType = Setup();
            try
            {
                var players = new PlayersRepository();
                // Loaded before the import, so it is already listening when ManualImportStopped is
                // published.
                players.Load();
                NicknameRoom hero = "Hero".ToNicknameRoom(Rooms.PokerStars);
                ImportHelper.ImportLightFromHh(Hands, CancellationToken.None, new LightImportObserver(), System.DateTime.MinValue);
                ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());
                // Publishing this event makes the repository reload, so it then holds Hero's three
                // hands.
                Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
                Assert.Equal(3, players.GetPlayer(hero).HandsCount);

                // This read fills the cache. The clear below must empty it too, or the rebuild
                // would count 6 hands.
                Assert.Equal(3, Workflow.Get<PsdCache>().GetPsd(hero).TotalHandsCount);
                UnbuiltHandsProvider.ClearAllStatistics();
                Assert.Null(players.GetPlayer(hero));
                // The hands stay stored, so after the clear they are unbuilt again and are built a
                // second time.
                ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());
                // The rebuilt totals match the first build's: 3 hands and 6.4 big blinds.
                Assert.Equal((3, 6.4), (Statistics("Hero").HandsCount, System.Math.Round(Statistics("Hero").AmountWon, 3)));
            }
            finally
            {
                gameType.HudProfileId = _previousHudProfileId;
            }
        }

        // A tournament hand gets its statistics, and an alias of its players adds them up.
        [Fact]
        public void TournamentHandIsBuiltAndAnAliasOfItsPlayersLoads()
        {
            GameTypeOption gameType = Setup();
            try
            {
                var alias = new PlayerAlias { Id = 8401, Name = "both" };
                alias.Players.AddRange(new[] { "Hero", "Gus" }.Select(x => x.ToNicknameRoom(Rooms.PokerStars)));
                var aliases = new Repository<PlayerAlias>(new SaveLoadObjectJson(), Directory.GetCurrentDirectory(), ".alias", Directory.GetCurrentDirectory());
                aliases.AddObject(alias);
                Use(aliases);
                ImportHelper.ImportLightFromHh(new[] { Parse.PokerStarsParserTests.TournamentHand }, CancellationToken.None, new LightImportObserver(), System.DateTime.MinValue);
                ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());

                PlayerStatisticsData hero = new PsdFromDatabaseProvider().GetPsd("Hero".ToNicknameRoom(Rooms.PokerStars));
                // Hero's one hand is also the one hand in the summary of its tournament.
                Assert.Equal((1, 1), (hero.TotalHandsCount, hero.TournamentSummaries.GetSummary(3100000001).HandsCount));
                PlayerStatisticsData both = Workflow.Get<AliasPsdCache>().GetAliasPsd(alias.Id);
                // The alias sums its members: Hero's hand plus the other member's, 2 in total and
                // in that tournament's summary.
                Assert.Equal((2, 2), (both.TotalHandsCount, both.TournamentSummaries.GetSummary(3100000001).HandsCount));
            }
            finally
            {
                gameType.HudProfileId = _previousHudProfileId;
            }
        }

        // A fresh install's first start (ModelModule.UseDefaultProfiles) saves the default VPIP
        // and PFR filters and the "default" profiles, which Mono can't: their cells name WPF types
        // and their files too (protobuf's model, JSON's contracts). Here they are the filters
        // built as it builds them, on stat page items Mono loads. A start with them makes no more,
        // and the default game types take them by name: statistics are built for their filters,
        // and the HUD finds its profile by the hand's game type.
        [Fact]
        public void TheGameTypesTakeTheDefaultProfilesByNameAndTheirStatsAreBuilt()
        {
            UseServices();
            string dir = Directory.GetCurrentDirectory();
            var filters = new Repository<Filter>(new SaveLoadObjectJson(), dir, ".filter", dir);
            var hudProfiles = new Repository<HudProfile>(new SaveLoadObjectJson(), dir, ".hud", dir);
            var popupProfiles = new Repository<PopupProfile>(new SaveLoadObjectJson(), dir, ".popup", dir);
            Use(filters);
            Use(hudProfiles);
            Use(popupProfiles);
            ConfigGameTypes previous = ConfigGameTypes.I;
            ConfigGameTypes.I = null;
            try
            {
                GameTypeOption nlCash = ConfigGameTypes.I.FindGameType(1);
                Filter vpip = DefaultProfiles.Vpip.Compile(), pfr = DefaultProfiles.Pfr.Compile();
                vpip.Id = 8411;
                pfr.Id = 8412;
                filters.AddObject(vpip);
                filters.AddObject(pfr);
                var popup = new Popup(new StatPage { StatPageItems =
                {
                    new StatPageItem { Content = new HandsContainer { FilterId = vpip.Id } },
                    new StatPageItem { Content = new HandsContainer { FilterId = pfr.Id } }
                } });
                hudProfiles.AddObject(new HudProfile { Id = 8401, Name = DefaultProfiles.Name, Popup = popup });
                popupProfiles.AddObject(new PopupProfile(popup) { Id = 8402, Name = DefaultProfiles.Name });
                // Before the call, the NL cash game type has neither profile.
                Assert.Equal((0, 0), (nlCash.HudProfileId, nlCash.PopupProfileId));

                // Profiles named DefaultProfiles.Name already exist, so the call adds no others
                // and sets the game types to the existing ids.
                ModelModule.UseDefaultProfiles();
                Assert.Single(hudProfiles.ListObjects);
                Assert.Single(popupProfiles.ListObjects);
                Assert.Equal((8401, 8402), (nlCash.HudProfileId, nlCash.PopupProfileId));
                // A newly made ConfigGameTypes with its defaults finds the same popup profile by
                // name.
                Assert.Equal(8402, new ConfigGameTypes().Default().FindGameType(1).PopupProfileId);

                ImportHelper.ImportLightFromHh(Hands, CancellationToken.None, new LightImportObserver(), System.DateTime.MinValue);
                ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());
                // Each acted preflop in the three hands; Hero opened and called a raise in the big
                // blind, the others opened or called once.
                var expected = new Dictionary<string, (string vpip, string pfr)>
                {
                    { "Hero", ("2/3", "1/3") }, { "Alice", ("1/3", "0/3") }, { "Carl", ("1/3", "1/3") }, { "Bob", ("1/3", "1/3") }, { "Dana", ("1/3", "0/3") }
                };
                foreach (var player in expected)
                {
                    GameTypeStatData data = Statistics(player.Key);
                    // Each player's VPIP and PFR cases out of three opportunities, one in each
                    // hand.
                    Assert.Equal(player.Value, (CaseOpp(data.GetStatData(vpip.Id)), CaseOpp(data.GetStatData(pfr.Id))));
                }

                HudDataHelper.ProfileForGametypeProvider = new ProfileForGametypeProvider();
                HudData hud = HudDataHelper.GetHudDataOnHandStart(Hand.FromHandHistory(Hands[0]), HandSources.AutoImport, null, LogSessions.Hud, new List<string>());
                Assert.Equal((8401, 8402), (hud.HudProfile.Id, hud.MainPopupProfile.Id));
            }
            finally
            {
                ConfigGameTypes.I = previous;
            }
        }

        // A subfilter goes under its filter: in the case list when it needs the filter's case (the
        // c-bet needs the open raise), else in the opportunity list (an open from the cutoff is an
        // open raise's opportunity). The hand's filter data then hold each player's opportunities.
        [Fact]
        public void SubfiltersAreCheckedUnderTheirFilters()
        {
            // Only the database and filter ids are set up, because this test reads the graph and
            // one hand's data without importing anything.
            UseNewDatabase();
            Use(new FilterIdRepository());
            Filter open = Filter.Create("Open").PlayerRaises.FirstNonFoldAction.Compile();
            Filter cbet = Filter.Create("Cbet").PlayerRaises.FirstNonFoldAction.Flop.PlayerBets.Compile();
            Filter openCo = Filter.Create("Open CO").PlayerRaises.FirstNonFoldAction.FromCO.Compile();
            open.Id = 1;
            cbet.Id = 2;
            openCo.Id = 3;

            // Cbet is passed first, yet it still ends up under Open, so the graph's shape does not
            // depend on the input order.
            FiltersGraphNode graph = PreparedFiltersRepository.BuildGraph(new List<Filter> { cbet, openCo, open });
            var printed = new StringBuilder();
            graph.Print(printed, "", null);
            Assert.Equal(" -> 1, 0\n\t[case] Open -> 1, 1\n\t\t[case] Cbet -> 0, 0\n\t\t[opp] Open CO -> 0, 0\n", printed.ToString().Replace("\r\n", "\n"));

            Hand hand = new TestHand("mp", "co", "btn", "sb", "bb")
                .Preflop("mp folds", "co raises 0.75", "btn folds", "sb folds", "bb calls 0.5")
                .Flop("Ah7c2d", "bb checks", "co checks")
                .Turn("5s", "bb bets 0.5", "co folds")
                .Wins("bb", 1.75)
                .Process();
            // The empty list means no filter groups sort these hits.
            BuildStatsHandData data = new BuildStatsDataHelper().GetBuildStatsHandData(hand, new List<FilterGroupProxy>(), graph);

            // Gives each filter id the player has data for, in id order, with "c" for a case or
            // "o" for an opportunity alone.
            string Hits(string nickname) => string.Join(" ", data.PlayerDatas.Single(x => x.Player.Nickname == nickname).FilterDatas
                .OrderBy(x => x.Key).Select(x => x.Key + (x.Value.HitCaseOpp.Case ? "c" : "o")));
            // co opened (1c) from the cutoff (3c) and then checked the flop, so the c-bet is only
            // an opportunity (2o).
            Assert.Equal("1c 2o 3c", Hits("co"));
            // mp folded first to act: an opportunity to open with no case. No subfilter is listed,
            // since mp did not open and mp's seat is not the cutoff.
            Assert.Equal("1o", Hits("mp"));
            // btn acted after co's raise, so btn had no chance to open and none of the filters
            // records anything.
            Assert.Equal("", Hits("btn"));
            // co put in the 0.75 raise and lost it by folding the turn.
            Assert.Equal(-0.75, data.PlayerDatas.Single(x => x.Player.Nickname == "co").AmountWon, 6);
        }
    }
}
