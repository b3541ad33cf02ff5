/*
 * Prepares the database before the rest of the program runs. A custom server from the config is
 * tried first, and if the connection or the check fails the config falls back to the bundled
 * PostgreSQL server. For the bundled server the data directory is made into a cluster if needed,
 * old server logs are removed, and the server is started unless it already runs. If any bundled
 * step throws, the user is told and asked for an external server; cancelling shuts the application
 * down. CreateDatabaseIfNotExists is a separate step that creates a named database on a given
 * connection when it is absent.
 */
using System;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;

namespace ZenreVex
{
    public class DatabaseLoader
    {
        public static async Task LoadAsync(ILoadStatusObserver observer)
        {
            // Connecting and verifying run on a pool thread; because of the &&, VerifyDatabase
            // runs only when TryConnect succeeded.
            if (ConfigDbServer.I.IsUsingCustomServer)
            {
                var isOk = await Task.Factory.StartNew(() => { return DatabaseService.TryConnect() && DatabaseService.VerifyDatabase(); });
                if (isOk)
                {
                    LogSessions.Database.LogMessage("Connection to custom posgres server is successfull");
                    return;
                }

                LogSessions.Database.LogMessage("Failed to connect to custom postgres server");
                // The flag is cleared and saved, so later calls skip the custom server and go
                // straight to the bundled one.
                ConfigDbServer.I.IsUsingCustomServer = false;
                ConfigDbServer.I.Save();
            }

            try
            {
                // Runs on a pool thread; any exception from here through the start is handled by
                // the catch below.
                await Task.Factory.StartNew(() => { CleanupBundledServer(ConfigDbServer.I.DataDirectory, observer); });
                DatabaseLogFilesHelper.RemoverExpiredLogFiles();
                // A server already running on this data directory is only warned about and never
                // started a second time; loading then ends as a success.
                var isActive = await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database);
                if (isActive)
                    LogSessions.Database.LogWarning("Bundled server is already running. Probably server failed to stop after the last shutdown. Consider installing external PostgreSQL server.");
                else
                {
                    observer.OnStatusChanged("Starting database server...");
                    LogSessions.Database.LogMessage($"Starting bundled server  on {ConfigDbServer.I.DataDirectory}: {ConfigDbServer.I.ServerConnection.Port}...");
                    // Each start gets a new log file, named from the current time.
                    await PgBundledServerHelper.StartServerAsync(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.ServerConnection.Port, DatabaseLogFilesHelper.GetLogFileName());
                    LogSessions.Database.LogMessage($"PostgreSQL bundled server successfully started on {ConfigDbServer.I.DataDirectory}");
                }
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException($"Can't start database server on {ConfigDbServer.I.DataDirectory}: {ConfigDbServer.I.ServerConnection.Port}", e);
                new MessageBoxDialogService().ShowOkDialog($"{MainWindow.CantConnectToBundledPostgres} {MainWindow.AlsoDeleteFolderMayHelp} {ConfigDbServer.I.DataDirectory}");

                // Falls back to the name "CalsaLia3" when no custom database name is stored; a
                // null result means the dialog was cancelled.
                var result = new DatabaseDialogServiceService().ShowDialog(ConfigDbServer.I.CustomServerConnection, DatabaseTypes.H2N3, ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3", true, true, null);
                if (result == null)
                {
                    LogSessions.Database.LogMessage("PostgreSQL server dialog canceled. Closing application...");
                    ApplicationHelper.ShutDown();
                }
                else
                {
                    LogSessions.Database.LogMessage($"User selected external postgres server {result.ServerConnection}/{result.DatabaseName}");
                    // Only the choice is saved here; this method makes no connection to the chosen
                    // server.
                    ConfigDbServer.I.SetCustomServer(result.ServerConnection, result.DatabaseName).Save();
                }
            }
        }

        /// <summary>
        /// The data directory is rebuilt only when it does not already hold a database cluster.
        /// </summary>
        private static void CleanupBundledServer(string dataDirectory, ILoadStatusObserver observer)
        {
            if (!PgBundledServerHelper.IsDatabaseCluster(dataDirectory))
            {
                LogSessions.Database.LogMessage($"Initializing database cluseter on {dataDirectory}");
                observer.OnStatusChanged("Initializing database cluster...");
                // Anything already in the directory is deleted before the cluster is set up, so
                // the setup starts from an empty folder.
                DirectoryHelper.DeleteIfExists(dataDirectory);
                PgBundledServerHelper.InitDatabaseCluster(dataDirectory);
            }
        }

        public static async Task CreateDatabaseIfNotExists(string databaseName, ServerConnection sc, ILoadStatusObserver observer)
        {
            // The check and the creation both run on pool threads, and the creation runs only when
            // the check finds no database of that name.
            var isDbExists = await Task.Factory.StartNew(() => { return PgDatabaseHelper.DatabaseExists(databaseName, sc); });
            if (!isDbExists)
            {
                LogSessions.Database.LogMessage($"Creating database : {sc}; {databaseName}");
                // The observer may be null here; the null-conditional call skips the status
                // update.
                observer?.OnStatusChanged("Creating database...");
                await Task.Factory.StartNew(() => DatabaseService.CreateDatabase(sc, databaseName));
            }
        }
    }
}
