/*
 * Runs the client's startup in a fixed order and reports each stage to an ILoadStatusObserver.
 * LoadAsync starts logging, requires administrator rights, prepares and updates the local
 * database, and initializes the app modules. It then connects to the server for an encryption key,
 * a version check and licence answers, storing each answer in static providers and telemetry
 * context before it loads the live module. It returns false when the version is unsupported or a
 * required update is being installed, and true otherwise. ComponentLoad is a shorter path that
 * starts the bundled database server if needed and initializes the same module without any server
 * requests.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.PokerMaster;
using ZenreVex.Telemetry;

namespace ZenreVex
{
    public class Loader
    {
        /// <summary>
        /// Started at the top of LoadAsync and not stopped in this class, so its Elapsed counts
        /// from the start of the latest load.
        /// </summary>
        public static Stopwatch LoadingClock;

        /// <summary>
        /// NoInlining keeps this method as its own stack frame rather than letting it be folded
        /// into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<bool> LoadAsync(ILoadStatusObserver observer)
        {
            LoadingClock = Stopwatch.StartNew();

            LogSessions.Enable();
            LogSessions.OnStart();
            // The log follows the memory in use for as long as the program runs.
            new MemoryLogger().Start();

            // MessageBox.Show is modal, so the event is tracked and shutdown is requested only
            // after the user dismisses the dialog.
            if (!WindowsRolesHelper.IsAdministrator())
            {
                MessageBox.Show("Please, start application from Administrator. (Right click on calsalia's icon -> Run as Administrator)");
                Telemetric.Main.TrackEvent(TeleEvents.RunNotFromAdmin);
                ApplicationHelper.ShutDown();
            }

            observer.OnStatusChanged("Connecting to database...");

            // Both configurations are written to the config log as JSON before any database work,
            // so their values are on record even if a later step throws.
            LogSessions.Config.LogString(nameof(ConfigDbServer), JsonHelper.Serialize(ConfigDbServer.I));
            LogSessions.Config.LogString(nameof(ConfigGameTypes), JsonHelper.Serialize(ConfigGameTypes.I));

            await DatabaseLoader.LoadAsync(observer);

            // With a custom server nothing is dropped or created here. With the default server, a
            // database that exists but is not built is dropped and then created again, so an
            // unbuilt database is replaced by a fresh one.
            if (!ConfigDbServer.I.IsUsingCustomServer)
            {
                // The two checks run on the thread pool, while the drop that follows them runs on
                // the calling context.
                if (await Task<bool>.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection) && !DatabaseService.IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName)))
                    PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);

                await DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer);
            }

            // ComponentLoad sets the same provider. Here it is assigned only after the database
            // has been loaded and, for the default server, created.
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;

            // The schema update is awaited before the server version is read and logged.
            await Task.Factory.StartNew(DatabaseService.UpdateDatabase);

            string dbVersion = PgDatabaseHelper.GetVersion();
            LogSessions.Database.LogString("PostgreSQL version", dbVersion);
            Telemetric.SetContextProperty(TeleProperties.PgVersion, dbVersion);

            observer.OnStatusChanged("Loading application...");

            // Module initialization, memory telemetry and pack reads run off the calling thread.
            // OverrideMetadata below waits for them, which keeps the same Initialize-then-override
            // order that ComponentLoad uses.
            await Task.Factory.StartNew(() =>
            {
                new ZenreVexModule().Initialize();
                // Reports the memory in use, and whether a manual import runs, once the event bus is there.
                new MemoryTelemetry().Start();
                PacksProvider.ReadUsedPacksIds();
                UpdateFirstRunner.Run(new Update3_2_1_208());
            });

            ZenreVexModule.OverrideMetadata();
            // The observer shows the connection as lost while the key request runs and as restored
            // once that request returns.
            observer.OnConnectionLost();

            // The resolved sender is registered as an instance, and every request below goes
            // through it. Its Decryptor is what the licence answers are later read with.
            EncryptedMessageSender sender = Workflow.Get<EncryptedMessageSender>();
            Workflow.RegisterInstance(sender);

            await sender.RequestKeyUntilConnectedAsync(observer);

            observer.OnReconnected();

            LogSessions.Main.LogMessage("Connected to server");

            // The client's own version string is sent, and the same string is compared with
            // CurrentVersion below.
            var versionInfo = await sender.RequestUntilConnectedAsync<VersionInfo>(new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() }, observer);
            // Read first: a required update downloads from the installer address of this answer.
            ExternalUrlProvider.ReadLinksFromVersionInfo(versionInfo);

            // && binds tighter than ||, so this reads as unsupported, or required with a different
            // current version. For example, IsUnsupported false, IsRequired true and a
            // CurrentVersion equal to the client's string give false, and loading goes on.
            if (versionInfo.IsUnsupported || versionInfo.IsRequired && versionInfo.CurrentVersion != VersionProvider.VersionString.ToString())
            {
                if (versionInfo.IsUnsupported)
                {
                    observer.OnStatusChanged(Properties.MainWindow.UnsupportedVersion);
                    // The message stays on screen for three seconds before LoadAsync returns false
                    // to its caller.
                    await Task.Delay(3000);

                    return false;
                }

                observer.OnStatusChanged(Properties.MainWindow.DownloadingRequiredUpdate);
                // After the update download the load also ends with false, so no licence or module
                // step runs.
                await UpdateHelper.DownloadAndUpdate(new DownloadProgressViewModel());

                return false;
            }

            VersionProvider.VersionInfo = versionInfo;

            // Without a serial key the trial answer is fetched, and with one the licence answer is
            // fetched instead. Both branches keep sender.Decryptor in LicenseProvider, and the
            // encrypted parts of the answers are decoded with it. The trial info is decoded anew
            // for each of the three telemetry values.
            if (!SerialKeyProvider.SerialKey.HasValue)
            {
                Telemetric.SetContextProperty(TeleProperties.HasSerialKey, false);

                LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync<TrialInfoAnswer>(new TrialInfoRequest(), observer);
                LicenseProvider.Decryptor = sender.Decryptor;

                Telemetric.SetContextProperty(TeleProperties.HasActiveTrial, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                Telemetric.SetContextProperty(TeleProperties.HasExpiredTrial, !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                Telemetric.Main.TrackMetric(TeleMetrics.TrialDaysLeft, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).DaysLeft);
            }
            else
            {
                Telemetric.SetContextProperty(TeleProperties.HasSerialKey, true);

                var licenseInfoAnswer = await sender.RequestUntilConnectedAsync<LicenseInfoAnswer>(new LicenseInfoRequest(), observer);

                LicenseProvider.LicenseInfoAnswer = licenseInfoAnswer;
                LicenseProvider.Decryptor = sender.Decryptor;

                if (LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor) != null)
                {
                    if (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive)
                    {
                        Telemetric.SetContextProperty(TeleProperties.HasActiveSubscription, true);
                        // For an active subscription this is the number of days until DateEnds; a
                        // subscription ending 5 days from now gives about 5.
                        Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds - DateTime.Now).TotalDays);
                    }
                    else
                    {
                        Telemetric.SetContextProperty(TeleProperties.HasExpiredSubsctiption, true);
                        // For an expired subscription the operands are swapped, so the metric is
                        // the number of days since the end; one that ended 10 days ago gives about
                        // 10 rather than -10.
                        Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (DateTime.Now - LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds).TotalDays);
                    }
                }

                // The limits are recorded for active and expired subscriptions alike.
                if (LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor) != null)
                {
                    Telemetric.SetContextProperty(TeleProperties.NLMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).NlCashMaxBb);
                    Telemetric.SetContextProperty(TeleProperties.LimMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).LimCashMaxBb);
                    Telemetric.SetContextProperty(TeleProperties.TrnyMaxBuyIn, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).MaxBuyinInCents);
                }
            }

            ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
            ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();

            // This licence is requested whether or not a serial key exists, and it is stored even
            // when null; the null case is only logged.
            var pokerMasterLicense = await sender.RequestUntilConnectedAsync<PokerMasterLicenseAnswer>(new PokerMasterLicenseRequest(), observer);
            PokerMasterLicenseProvider.PokerMasterLicenseAnswer = pokerMasterLicense;

            if (pokerMasterLicense != null)
            {
                pokerMasterLicense.Log(LogSessions.PokerMaster, LicenseProvider.Decryptor);

                // When there is no trial info, both properties receive null and the days metric
                // falls back to 0.
                Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterTrial, pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
                Telemetric.SetContextProperty(TeleProperties.HasExpiredPokerMasterTrial, !pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
                Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterTrialLeft, pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.DaysLeft ?? 0);

                var pmSubscriptionInfo = pokerMasterLicense.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
                if (pmSubscriptionInfo != null)
                {
                    // The config is saved at once so the flag set here persists.
                    PokerMaster.ConfigPokerMaster.I.IsRelevantToUser = true;
                    PokerMaster.ConfigPokerMaster.I.Save();
                    Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterSubscription, pmSubscriptionInfo.IsActive);
                    Telemetric.SetContextProperty(TeleProperties.PokerMasterSubscriptionType, pmSubscriptionInfo.IsHyper ? "HYPER" : "STANDARD");
                    Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterSubscriptionLeft, pmSubscriptionInfo.DaysLeft);
                }
            }
            else
                LogSessions.PokerMaster.LogMessage("PokerMaster license is NULL");

            // The live module starts on the thread pool, and true is returned only once it has
            // finished initializing.
            await Task.Run(LoadLiveModule);

            return true;
        }

        /// <summary>
        /// Sets up logging, the common module, the database connection and the main module without
        /// the administrator check or any version or licence request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComponentLoad()
        {
            LogSessions.Enable();
            LogSessions.OnStart();

            new global::Common.CommonModule().Initialize();

            // Always uses the bundled server's data directory and port, whatever
            // IsUsingCustomServer holds, and starts that server only if it is not already active.
            if (!PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
                PgBundledServerHelper.StartServer(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port);

            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            // Proto metadata is loaded before the module is initialized and its metadata is
            // overridden.
            ModelModule.LoadProtoMetadata();

            new ZenreVexModule().Initialize();

            ZenreVexModule.OverrideMetadata();
        }

        /// <summary>
        /// Gives Task.Run in LoadAsync a plain delegate to run on the thread pool.
        /// </summary>
        private static void LoadLiveModule()
        {
            new LiveModule().Initialize();
        }
    }
}
