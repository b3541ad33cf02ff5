/*
 * Creates and caches named SmartInspect logging sessions that all write through the shared
 * SiAuto.Si instance, and switches them on or off from the ConfigLogging settings. Enable sets the
 * logger's pipe and file outputs, applies the current settings once, and then reapplies them
 * whenever a ConfigLogging singleton change is published. Fixed sessions cover broad areas, while
 * per-table, per-player/table and per-PokerMaster-stream sessions are created on first request,
 * kept in dictionaries and reused for the same key. New sessions take their Active state from the
 * current config, and the settings handler later updates every cached session. RemoveSession drops
 * sessions only from the name-mask and player/table caches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Config;
using ZenreVex.Poker;
using JalriVo;
using SiAuto = Gurock.SmartInspect.SiAuto;

namespace ZenreVex.Common
{
    public class LogSessions
    {
        /// <summary>
        /// Each fixed session is built during type initialization and differs from the others only
        /// by the name shown in the log viewer.
        /// </summary>
        public static SessionAdvanced Main = new SessionAdvanced(SiAuto.Si, "Main");

        public static SessionAdvanced Network = new SessionAdvanced(SiAuto.Si, "Network");

        public static SessionAdvanced Import = new SessionAdvanced(SiAuto.Si, "Import");

        public static SessionAdvanced AutoImport = new SessionAdvanced(SiAuto.Si, "AutoImport");

        public static SessionAdvanced Database = new SessionAdvanced(SiAuto.Si, "Database");

        public static SessionAdvanced UserActions = new SessionAdvanced(SiAuto.Si, "UserActions");

        public static SessionAdvanced Hud = new SessionAdvanced(SiAuto.Si, "Hud");

        public static SessionAdvanced Config = new SessionAdvanced(SiAuto.Si, "Config");

        public static SessionAdvanced Replayer = new SessionAdvanced(SiAuto.Si, "Replayer");

        public static SessionAdvanced RangeResearch = new SessionAdvanced(SiAuto.Si, "RangeResearch");

        public static SessionAdvanced Notes = new SessionAdvanced(SiAuto.Si, "Notes");

        public static SessionAdvanced Editor = new SessionAdvanced(SiAuto.Si, "Editor");

        public static SessionAdvanced FilterEditor = new SessionAdvanced(SiAuto.Si, "FilterEditor");

        /// <summary>
        /// The name written to the log is "Messages", not the field name.
        /// </summary>
        public static SessionAdvanced SideSoftwareMessages = new SessionAdvanced(SiAuto.Si, "Messages");

        public static SessionAdvanced TrafficSniffer = new SessionAdvanced(SiAuto.Si, "TrafficSniffer");

        public static SessionAdvanced PokerMaster = new SessionAdvanced(SiAuto.Si, "PokerMaster");

        public static SessionAdvanced Live = new SessionAdvanced(SiAuto.Si, "Live");

        /// <summary>
        /// Keyed by table name; GetSession maps a null name to a placeholder key.
        /// </summary>
        private static Dictionary<string, SessionAdvanced> _TableSessionsByTableNameMask = new Dictionary<string, SessionAdvanced>();

        private static Dictionary<IntPtr, SessionAdvanced> _TableSessionsByTableHandle = new Dictionary<IntPtr, SessionAdvanced>();

        /// <summary>
        /// The key is a struct with no custom equality, so lookups compare Nickname and TableName
        /// with the default value-type field equality.
        /// </summary>
        private static Dictionary<NicknameTableDesignator, SessionAdvanced> _TableSessionsByPlayerAndTableName = new Dictionary<NicknameTableDesignator, SessionAdvanced>();

        /// <summary>
        /// Guarded by locking this dictionary itself, not the shared table lock, so PokerMaster
        /// lookups never contend with table-session creation.
        /// </summary>
        private static Dictionary<SourceDestination, SessionAdvanced> _PokerMasterSessionsBySourceDestination = new Dictionary<SourceDestination, SessionAdvanced>();

        /// <summary>
        /// Resolved once, during type initialization, from the working directory at that time; for
        /// example "C:\App" gives "C:\App\logs".
        /// </summary>
        public static string LogsDirectory = Environment.CurrentDirectory + "\\logs";

        /// <summary>
        /// Lock object for creating and removing sessions in the name-mask, handle and player/table
        /// dictionaries.
        /// </summary>
        private static object _TableSessionCreateSync = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Enable()
        {
            SiAuto.Si.AppName = "CalsaLia";

            DirectoryHelper.CreateIfNotExists(LogsDirectory);

            // With the values shown, the file output is logs\logs.sil under the working directory,
            // capped at 1000 MB and rotated weekly, alongside a named-pipe output.
            SiAuto.Si.Connections = string.Format("pipe(), file(filename=\"{0}\", maxsize=\"{1}MB\", rotate=weekly)", LogsDirectory + "\\logs.sil", 1000);
            SiAuto.Si.Enabled = true;

            // Clears the SiAuto.Main session's earlier content before this run's logging starts.
            SiAuto.Main.ClearAll();
            // Applies the current settings at once, so sessions match the config before any change
            // event arrives.
            ConfigLogging_SettingsChanged(ConfigLogging.I);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigLogging>>().Subscribe(ConfigLogging_SettingsChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ConfigLogging_SettingsChanged(ConfigLogging sender)
        {
            Main.LogString("ConfigLogging", JsonHelper.Serialize(sender));

            // Values are read from ConfigLogging.I, not from sender; the single HUD flag controls
            // the Hud session and every cached table and player/table session.
            Hud.Active = ConfigLogging.I.EnableHudLogging;
            _TableSessionsByTableNameMask.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);

            _TableSessionsByTableHandle.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
            _TableSessionsByPlayerAndTableName.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);

            AutoImport.Active = ConfigLogging.I.EnableAutoImportLogging;
            Database.Active = ConfigLogging.I.EnableDatabaseLogging;
            // The PokerMaster flag covers both the fixed PokerMaster session and every per-stream
            // session below.
            PokerMaster.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;
            if (_PokerMasterSessionsBySourceDestination != null)
                _PokerMasterSessionsBySourceDestination.Values.ForEach(x => x.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled);
        }

        /// <summary>
        /// Метод для пометки, что начались основные работы с логированием
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnStart()
        {
            // Environment and version details go to the Main session, so they are recorded only if
            // that session is active.
            Main.LogSystem();

            // The version is read from CalsaLia.exe, resolved against the current directory;
            // GetVersionInfo throws FileNotFoundException if that file is absent.
            Main.LogString("Version", FileVersionInfo.GetVersionInfo("CalsaLia.exe").FileVersion);

            Main.LogObject("CurrentCulture", Thread.CurrentThread.CurrentCulture.ToString());
            Main.LogObject("CurrentUICulture", Thread.CurrentThread.CurrentUICulture.ToString());
            Main.LogString("Default language", LanguageHelper.GetDefaultLanguage().ToString());
            Main.LogString("Current Language", ConfigLanguage.I.Language.ToString());
        }

        /// <summary>
        /// Создание сессии для заданного игрока за столом
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(NicknameRoom player, string tableName)
        {
            lock (_TableSessionCreateSync)
            {
                // A player seated at two tables gets two keys, and therefore two separate
                // sessions.
                NicknameTableDesignator key = new NicknameTableDesignator{Nickname = player, TableName = tableName };
                SessionAdvanced res;
                if(_TableSessionsByPlayerAndTableName.TryGetValue(key, out res))
                    return res;

                // The log name is the nickname and table name joined by a comma, e.g. "Bob,Table
                // 5".
                res = new SessionAdvanced(SiAuto.Si, player.Nickname + "," + tableName)
                { Active = ConfigLogging.I.EnableHudLogging };
                _TableSessionsByPlayerAndTableName.Add(key, res);
                return res;
            }
        }

        /// <summary>
        /// Создание сессии для заданного PokerMaster потока
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetPokerMasterSession(PacketReceivedEventArgs e)
        {
            var dict = _PokerMasterSessionsBySourceDestination;
            // The ref flag lets finally call Exit only when Enter actually took the lock.
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(dict, ref lockWasTaken);
                SessionAdvanced res;
                // The key holds both endpoint addresses and ports, so each connection endpoint
                // pair gets its own cached session.
                var key = new SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);
                if (_PokerMasterSessionsBySourceDestination.TryGetValue(key, out res))
                    return res;

                _PokerMasterSessionsBySourceDestination.Add(key,
                    res = new SessionAdvanced(SiAuto.Si, string.Format("PM {0}:{1}->{2}", key.IPSource, key.PortSource, key.PortDestination))
                    { Active = ConfigLogging.I.IsPokerMasterLoggingEnabled });
                return res;

            }
            finally
            {
                if (lockWasTaken)
                    Monitor.Exit(dict);
            }
        }
        /// <summary>
        /// Создание сессии для заданного стола
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetTableSession(IntPtr tableHwnd)
        {
            var sync = _TableSessionCreateSync;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(sync, ref lockWasTaken);
                SessionAdvanced res;
                if (_TableSessionsByTableHandle.TryGetValue(tableHwnd, out res))
                    return res;

                // The session name is the handle's numeric value as text, e.g. "132456".
                res = new SessionAdvanced(SiAuto.Si, tableHwnd.ToString()) {Active = ConfigLogging.I.EnableHudLogging };
                _TableSessionsByTableHandle.Add(tableHwnd, res);
                return res;
            }
            finally
            {
                if (lockWasTaken)
                    Monitor.Exit(sync);
            }
        }

        /// <summary>
        /// Создание сессии для заданного стола
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(string tableName)
        {
            var sync = _TableSessionCreateSync;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(sync, ref lockWasTaken);
                SessionAdvanced res;
                // Dictionary keys cannot be null, so every null table name shares the one session
                // stored under this placeholder.
                tableName = tableName ?? "Null TableNameMask";
                if (_TableSessionsByTableNameMask.TryGetValue(tableName, out res))
                    return res;
                res = new SessionAdvanced(SiAuto.Si, tableName) {Active = ConfigLogging.I.EnableHudLogging };
                _TableSessionsByTableNameMask.Add(tableName, res);
                return res;
            }
            finally
            {
                if (lockWasTaken)
                    Monitor.Exit(sync);
            }
        }

        /// <summary>
        /// Убирает указанную сессию из кэша
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveSession(Session ses)
        {
            var sync = _TableSessionCreateSync;
            bool lockWasTaken = false;
            try
            {
                Monitor.Enter(sync, ref lockWasTaken);
                // The name-mask cache is tried first and the player/table cache only if nothing
                // was removed there; handle-keyed and PokerMaster sessions are never removed.
                // Passing a Session that is not a SessionAdvanced makes the cast throw
                // InvalidCastException.
                if(!_TableSessionsByTableNameMask.RemoveFirstValue((SessionAdvanced)ses))
                    _TableSessionsByPlayerAndTableName.RemoveFirstValue((SessionAdvanced)ses);
            }
            finally
            {
                if (lockWasTaken)
                    Monitor.Exit(sync);
            }
        }

        /// <summary>
        /// Composite dictionary key for sessions scoped to one player at one table.
        /// </summary>
        private struct NicknameTableDesignator
        {
            public NicknameRoom Nickname;

            public string TableName;
        }
    }
}
