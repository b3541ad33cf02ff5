using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Xunit;
using ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Database
{
    [CollectionDefinition(nameof(LocalPostgresCollection), DisableParallelization = true)]
    public class LocalPostgresCollection
    {
    }

    /// <summary>
    /// Tests against the PostgreSQL that .ci/run starts on 127.0.0.1:5432 (user postgres, password
    /// from PGPASSWORD, else "postgres"). Config files go to a temporary working directory; the
    /// databases made are dropped afterwards.
    /// </summary>
    public abstract class LocalPostgresTests : IDisposable
    {
        private readonly string _workDir = Path.Combine(Path.GetTempPath(), "h006c_" + Guid.NewGuid().ToString("N"));
        private readonly string _oldWorkDir = Environment.CurrentDirectory;
        private readonly List<string> _databases = new List<string>();

        protected LocalPostgresTests()
        {
            Directory.CreateDirectory(_workDir);
            Environment.CurrentDirectory = _workDir;
        }

        public void Dispose()
        {
            foreach (var database in _databases)
                if (PgDatabaseHelper.DatabaseExists(database, LocalServer()))
                    PgDatabaseHelper.DropDatabase(LocalServer(), database);
            Environment.CurrentDirectory = _oldWorkDir;
            Directory.Delete(_workDir, true);
        }

        protected static ServerConnection LocalServer(int port = 5432) => new ServerConnection
        {
            Host = "127.0.0.1",
            Port = port,
            User = "postgres",
            Password = Environment.GetEnvironmentVariable("PGPASSWORD") ?? "postgres",
            Timeout = "30",
            CommandTimeout = "60",
            PoolSize = 10
        };

        protected string NewDatabaseName()
        {
            var name = "h006c_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            _databases.Add(name);
            return name;
        }

        /// <summary>
        /// A new built database, made the program's database (custom server, ConnectionProvider).
        /// </summary>
        protected string UseNewDatabase()
        {
            var name = NewDatabaseName();
            DatabaseService.CreateDatabase(LocalServer(), name);
            ConfigDbServer.I.SetCustomServer(LocalServer(), name);
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            // As DatabaseModule does at start: the tournaments repository saves there when statistics are cleared.
            LargeObjectsTableHelper.CreateTableIfNotExists();
            return name;
        }
    }
}
