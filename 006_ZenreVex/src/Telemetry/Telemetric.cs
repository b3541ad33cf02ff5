/*
 * Sends Application Insights telemetry through one shared TelemetryClient. Its context (session,
 * user, version, language, OS and screen size) is filled once in Telemetric's static constructor.
 * That constructor also subscribes to the application-closing and manual-import events on the
 * shared event aggregator, so an event is tracked for each and the client is flushed on close.
 * TrackEvent turns a flat name/value list into metrics, and TrackEventOnce skips names already
 * sent in this process. TeleProperties, TeleMetrics and TeleEvents hold the string names used as
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Hud;
using ZenreVex.Import;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// Only static members: the static constructor runs before any member is first used, so Main is
    /// configured and both subscriptions exist before any tracking call goes through.
    /// </summary>
    public class Telemetric
    {
        /// <summary>
        /// Every helper below writes through this client and returns it, so callers can chain
        /// further client calls.
        /// </summary>
        public static TelemetryClient Main;
        /// <summary>
        /// Names already sent by TrackEventOnce; nothing here removes entries, so each such event
        /// is sent at most once per process.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Telemetric()
        {
            Main = new TelemetryClient
            {
                InstrumentationKey = "YOUR-INSTRUMENTATION-KEY"
            };
            // A new GUID at each static initialization, so every run of the application reports as
            // its own session.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            // The fingerprint doubles as user and account id, so sessions that share a fingerprint
            // group under one user.
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            Main.Context.User.AccountId = Main.Context.User.Id;
            Main.Context.Component.Version = VersionProvider.VersionString.ToString();
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // Sizes come from the primary screen in WPF device-independent units and are formatted
            // as width x height, e.g. "1920x1080".
            Main.Context.Device.ScreenResolution = $"{SystemParameters.PrimaryScreenWidth}x{SystemParameters.PrimaryScreenHeight}";
            // Kept as a context property too, under the "Finger print" key, so it also appears
            // among each item's custom properties.
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());

            TrackedOneTimeEvents = new HashSet<string>();

            // On close the event carries the HUD properties, and Flush pushes buffered items out
            // before the process ends; events still queued could otherwise be lost.
            global::Common.Workflow.EventAggregator.GetEvent<ApplicationClosing>()
                .Subscribe(x =>
                {
                    Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties());
                    Main.Flush();
                });

            // Each manual import start is recorded with no properties or metrics.
            global::Common.Workflow.EventAggregator.GetEvent<ManualImportStarted>()
                .Subscribe(_ => { Main.TrackEvent(TeleEvents.ImportStarted); });
        }

        /// <summary>
        /// Overwrites any earlier value under the same key, and returns the client for chaining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            // The value is stored as its string form; a null value (no add-on trial) is stored as null.
            Main.Context.Properties[property] = value?.ToString();

            return Main;
        }

        /// <summary>
        /// metrics alternates name and value, e.g. TrackEvent(name, TeleMetrics.TotalHands, 500,
        /// TeleMetrics.ErrorsCount, 2) sends {"Total hands": 500, "Errors count": 2}; no properties
        /// are ever sent this way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            Main.TrackEvent(eventName, null, Parse(metrics));

            return Main;
        }

        /// <summary>
        /// The name is recorded before sending, so a later call with the same name returns at once,
        /// even if its properties or metrics differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackEventOnce(string eventName, Dictionary<string, string> properties = null,
            Dictionary<string, double> metrics = null)
        {
            if (TrackedOneTimeEvents.Contains(eventName))
            {
                return;
            }

            TrackedOneTimeEvents.Add(eventName);

            Main.TrackEvent(eventName, properties, metrics);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, double> Parse(object[] a)
        {
            // Null or empty input yields null, so the event goes out without metrics.
            if (a == null || a.Length == 0)
            {
                return null;
            }

            var result = new Dictionary<string, double>();

            // Steps by two, so the array must have even length, with a string at each even index;
            // a repeated name makes Dictionary.Add throw.
            for (var i = 0; i < a.Length; i += 2)
            {
                // Invariant culture makes string values such as "1.5" parse the same whatever the
                // user's locale; numeric values convert directly.
                result.Add((string) a[i],
                    Convert.ToDouble(a[i + 1], CultureInfo.InvariantCulture));
            }

            return result;
        }
    }

    /// <summary>
    /// Keys for SetContextProperty; each field's text is the exact property name sent with
    /// telemetry, set once in the static constructor below.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint;
        public static string SerialKey;
        public static string PosgressPasswordType;

        public static string HasActiveTrial;
        public static string HasExpiredTrial;
        public static string HasSerialKey;
        public static string HasActiveSubscription;
        public static string HasExpiredSubsctiption;

        public static string NLMaxBB;
        public static string LimMaxBB;
        public static string TrnyMaxBuyIn;

        public static string SideTrackerAIDatabase;
        public static string SideTrackerDatabase;
        public static string IsImporting;

        public static string PgVersion;

        public static string UsesPokerMaster;
        public static string HasActivePokerMasterSubscription;
        public static string HasActivePokerMasterTrial;
        public static string HasExpiredPokerMasterTrial;
        public static string PokerMasterSubscriptionType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleProperties()
        {
            FingerPrint = "Finger print";
            SerialKey = "Serial key";
            PosgressPasswordType = "Postgress password";
            HasActiveTrial = "Has active trial";
            HasExpiredTrial = "Has expired trial";
            HasSerialKey = "Has Serial Key";
            HasActiveSubscription = "Has active subscription";
            HasExpiredSubsctiption = "Has expired subscription";
            NLMaxBB = "NL max bb";
            LimMaxBB = "LIM max bb";
            TrnyMaxBuyIn = "Tourney max buy-in";
            SideTrackerAIDatabase = "Side tracker ai database";
            SideTrackerDatabase = "Side tracker database";
            IsImporting = "Is importing";
            PgVersion = "PostgreSQL version";

            UsesPokerMaster = "Uses PokerMaster";
            HasActivePokerMasterSubscription = "Has Active PokerMaster subscription";
            HasActivePokerMasterTrial = "Has Active PokerMaster trial";
            HasExpiredPokerMasterTrial = "Has Expired PokerMaster trial";
            PokerMasterSubscriptionType = "PokerMaster subscription type";
        }
    }

    /// <summary>
    /// Metric names for TrackEvent's name/value pairs; the text, such as "App loading (sec)", is
    /// the key that appears in telemetry, and the suffix gives the unit.
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec;
        public static string PlayersInDatabaseCount;
        public static string FirstActivePlayerHandsCount;
        public static string SecondActivePlayerHandsCount;
        public static string ThirdActivePlayerHandsCount;
        public static string ReplayerCustomProfilesCount;
        public static string HandsInDatabaseTotal;
        public static string TrialDaysLeft;
        public static string DaysSubscriptionLeft;
        public static string DaysWhenSubscriptionExpired;
        public static string DaysPokerMasterSubscriptionLeft;
        public static string DaysPokerMasterTrialLeft;

        public static string MaxTablesCount;
        public static string MostOftenTablesCount;
        public static string MainRoom;
        public static string HandsPerSecond;
        public static string TotalHands;
        public static string ErrorsCount;
        public static string AvailableMemoryMb;
        public static string UsedMemoryMb;
        public static string ConvertionFromOldTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleMetrics()
        {
            ApplicationLoadingTimeSec = "App loading (sec)";
            PlayersInDatabaseCount = "Player in db count";
            FirstActivePlayerHandsCount = "First active player hands count";
            SecondActivePlayerHandsCount = "Second active player hands count";
            ThirdActivePlayerHandsCount = "Third active player hands count";
            ReplayerCustomProfilesCount = "Replayer custom profiles count";
            HandsInDatabaseTotal = "Hands in db total";
            TrialDaysLeft = "Trial days left";
            DaysSubscriptionLeft = "Days subscription left";
            DaysWhenSubscriptionExpired = "Days subscription expired";
            DaysPokerMasterSubscriptionLeft = "Days PokerMaster subscription left";
            DaysPokerMasterTrialLeft = "Days PokerMaster trial left";

            MaxTablesCount = "Max tables count";
            MostOftenTablesCount = "Most often tables count";
            MainRoom = "Main room";
            HandsPerSecond = "Hands per second";
            TotalHands = "Total hands";
            ErrorsCount = "Errors count";
            AvailableMemoryMb = "Available memory (mb)";
            UsedMemoryMb = "Used memory (mb)";
            ConvertionFromOldTime = "Convertion from old (ms)";
        }
    }

    /// <summary>
    /// Event names passed to TrackEvent and TrackEventOnce; Telemetric's static constructor itself
    /// sends ApplicationClosing and ImportStarted.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted;
        public static string MainWindowLoaded;
        public static string ConnectionToDbFailedOnStartUp;
        public static string StartupDbDialogFailed;
        public static string LoadingShutdownTimerElapsed;
        public static string ApplicationClosing;

        public static string HudShown;
        public static string EditorOpened;
        public static string FilterEditorOpened;
        public static string CustomFilterTested;
        public static string CustomFilterShownInEditorPreview;

        public static string ImportFromSideDatabaseStarted;

        public static string ImportStarted;
        public static string LightImportCompleted;
        public static string LightImportStopped;
        public static string BuildStatsCompleted;
        public static string BuildStatsStopped;
        public static string MemoryLimitReahed;
        public static string RunNotFromAdmin;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleEvents()
        {
            ApplicationStarted = "Application started";
            MainWindowLoaded = "Main window loaded";
            ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
            StartupDbDialogFailed = "Database dialog failed on startup";
            LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
            ApplicationClosing = "Application closing";

            HudShown = "Hud shown";
            EditorOpened = "Editor opened";
            FilterEditorOpened = "Filter editor opened";
            CustomFilterTested = "Custom filter tested";
            CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";

            ImportFromSideDatabaseStarted = "Import from side database started";

            ImportStarted = "Import started";
            LightImportCompleted = "Light import completed";
            LightImportStopped = "Light import stopped";
            BuildStatsCompleted = "Build stats completed";
            BuildStatsStopped = "Build stats stopped";
            MemoryLimitReahed = "Memory limit reached";
            RunNotFromAdmin = "Run not from admin";
        }
    }

    public class SessionMetrics
    {
    }
}
