/*
 * Builds the database layer at startup. Initialize first applies schema updates and makes sure the
 * large-objects table exists. It then creates the notes, color-marker, statistics, cache,
 * tournament and hand services and registers each one with Workflow so other code can fetch them.
 * Some instances are passed into others: the notes provider goes into the alias notes provider,
 * the marker repositories and reg helper go into ColorMarkersProvider, and the statistics cache
 * goes into its alias cache, so creation order matters. Two static flags decide whether background
 * loads start, and the hand count is reported to telemetry at the end.
 */
using System;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Telemetry;

namespace ZenreVex.Database
{
    public class DatabaseModule
    {
        /// <summary>
        /// Read only inside Initialize, so it must be set before Initialize runs; it gates both the
        /// base-stats background load and the PlayersRepository load.
        /// </summary>
        public static bool LoadPlayersBaseStats;
        public static bool LoadTournamentInfo;

        /// <summary>
        /// Both loads are on unless a caller turns them off before Initialize.
        /// </summary>
        static DatabaseModule()
        {
            LoadPlayersBaseStats = true;
            LoadTournamentInfo = true;
        }

        public void Initialize()
        {
            // Runs before any repository below is created or loaded.
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();
            
            var playerNotesProvider = new PlayerNotesProvider();
            Workflow.RegisterInstance(playerNotesProvider);
            Workflow.RegisterInstance(new AliasNotesProvider(playerNotesProvider));

            Workflow.RegisterInstance(new QuickNotesService());
            
           
            var colorMarkers = new ColorMarkersRepository();
            // Loaded synchronously, so the repository is already filled when it is registered and
            // passed to ColorMarkersProvider.
            colorMarkers.LoadAll();
            Workflow.RegisterInstance(colorMarkers);

            var aliasColorMarkers = new AliasColorMarkersRepository();
            aliasColorMarkers.LoadAll();
            Workflow.RegisterInstance(aliasColorMarkers);

            var playersBaseStatsRepository = new PlayersBaseStatsRepository();
            // Registered before loading starts, so consumers can obtain it while the background
            // load is still running.
            Workflow.RegisterInstance(playersBaseStatsRepository);
            if (LoadPlayersBaseStats)
            {
                playersBaseStatsRepository.LoadInBackground();
            }

            var regHelper = new RegHelper();
            Workflow.RegisterInstance<IRegHelper>(regHelper);
            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider(colorMarkers, aliasColorMarkers, regHelper));

            var psdCache = new PsdCache
            {
                ClearOnManualImportStopped = true
            };
            Workflow.RegisterInstance(psdCache);
            Workflow.RegisterInstance<IPlayerStatisticsDataProvider>(psdCache);

            Workflow.RegisterInstance(new AliasPsdCache(psdCache)
            {
                ClearOnManualImportStopped = true
            });

            Workflow.RegisterInstance(new GamenumbersDatabaseProvider());
            Workflow.RegisterInstance(new CheckDuplicates());
            
            Workflow.RegisterInstance(new ProcessedSummariesProvider());
            var playersRepo = new PlayersRepository();
            Workflow.RegisterInstance(playersRepo);
            if (LoadPlayersBaseStats)
            {
                // Fire-and-forget: Initialize does not wait for this task.
                Task.Factory.StartNew(playersRepo.Load);
            }

            TournamentInfoRepository tournamentInfoRep = new TournamentInfoRepository();
            Workflow.RegisterInstance(tournamentInfoRep);
            if (LoadTournamentInfo)
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        tournamentInfoRep.Load();
                    }
                    catch (Exception)
                    {
                        // Any exception from Load is turned into this dialog on the background
                        // task; the repository stays registered either way.
                        Workflow.Get<IMessageDialogService>().ShowOkDialog("Failed to load tournaments data! Database is corrupted. Please, rebuild stats.");
                    }
                });
            }

            Workflow.RegisterInstance(new HandsSaveService());
            // The value returned by Load is what gets registered.
            Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());
            Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogServiceService());
            
            // Runs last, after every registration, and queries the database for the total hand
            // count.
            Telemetric.Main.TrackMetric(TeleMetrics.HandsInDatabaseTotal, DatabaseService.GetHandsCount());
        }
    }
}
