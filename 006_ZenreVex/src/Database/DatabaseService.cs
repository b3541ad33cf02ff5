using System;
using System.Globalization;
using Common;
using Npgsql;
using ZenreVex.Database.Queries;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The program's own database: its creation from CreateDatabaseQueries, checks that it is
    /// reachable and built, and the counters and flags kept in its key_value table.
    /// </summary>
    public static class DatabaseService
    {
        public const string ImportNumberKey = "import_nmb";
        public const string BuiltHandsCountKey = "built_hands_count";
        public const string MaxImportedSummaryIdKey = "max_imported_summary_id";
        private const string IsHandHistoryConsistentKey = "is_handhistory_consistent";
        private const string IsPlayersPdiConsistentKey = "is_players_pdi_consistent";
        private const string MinDatePlayedKey = "min_date_played";
        private const string MaxDatePlayedKey = "max_date_played";
        private const string DbVersionKey = "dbversion";

        /// <summary>
        /// Whether the configured server (custom or bundled) accepts a connection.
        /// </summary>
        public static bool TryConnect()
        {
            return ConfigDbServer.I.ServerConnection.TryOpen();
        }

        /// <summary>
        /// Whether the configured database exists on the configured server and is fully built.
        /// </summary>
        public static bool VerifyDatabase()
        {
            var sc = ConfigDbServer.I.ServerConnection;
            var databaseName = ConfigDbServer.I.DatabaseName;
            return PgDatabaseHelper.DatabaseExists(databaseName, sc) && IsBuilt(sc, databaseName);
        }

        /// <summary>
        /// A database counts as built once the last step of CreateDatabase (PostBuild, which fills
        /// key_value) has run.
        /// </summary>
        public static bool IsBuilt(ServerConnection sc, string databaseName)
        {
            using (var conn = sc.Open(databaseName))
            {
                if (!PgDatabaseHelper.TableExists("key_value", conn))
                    return false;

                using (var cmd = new NpgsqlCommand("SELECT 1 FROM key_value WHERE key = @key", conn))
                {
                    cmd.Parameters.AddWithValue("key", DbVersionKey);
                    return cmd.ExecuteScalar() != null;
                }
            }
        }

        /// <summary>
        /// Creates the database, then builds its schema in one batch. plpgsql is registered only on
        /// a server that lacks it.
        /// </summary>
        public static void CreateDatabase(ServerConnection sc, string databaseName)
        {
            using (var conn = sc.Open())
            using (var cmd = new NpgsqlCommand(CreateDatabaseQueries.CreateDatabase(databaseName), conn))
                cmd.ExecuteNonQuery();

            using (var conn = sc.Open(databaseName))
            {
                using (var cmd = new NpgsqlCommand("SELECT 1 FROM pg_language WHERE lanname = 'plpgsql'", conn))
                {
                    if (cmd.ExecuteScalar() == null)
                        using (var createLanguage = new NpgsqlCommand(CreateDatabaseQueries.CreateLanguage(), conn))
                            createLanguage.ExecuteNonQuery();
                }

                using (var cmd = new NpgsqlCommand(CreateDatabaseQueries.BuildDatabase() + CreateDatabaseQueries.PostBuild(), conn))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Brings an existing database up to the current schema; runs through ConnectionProvider.
        /// </summary>
        public static void UpdateDatabase()
        {
            CreateDatabaseQueries.UpdateDatabase();
        }

        public static int GetHandsCount()
        {
            return "SELECT count(*) FROM handhistory".ExecuteInt();
        }

        public static bool DatabaseContainsHand(long gameNumber, Rooms room)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT 1 FROM handhistory WHERE gamenumber = @gamenumber AND room_id = @room_id LIMIT 1", conn))
            {
                cmd.Parameters.AddWithValue("gamenumber", gameNumber);
                cmd.Parameters.AddWithValue("room_id", (short)room);
                return cmd.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// The stored hands whose id is greater than the given one, in id order, read from the
        /// database as they are enumerated.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ParseAndProcess.Hand> GetHandsWithIdGreaterThan(int id)
        {
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id > @id ORDER BY hh_id", conn))
            {
                cmd.Parameters.AddWithValue("id", id);
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ParseAndProcess.Hand hand = ParseAndProcess.Hand.FromDatabaseHh(reader.GetInt32(0), (Rooms)Convert.ToInt32(reader[1]), reader.GetString(2));
                        if (hand != null)
                            yield return hand;
                    }
                }
            }
        }

        public static bool IsDatabaseEmpty()
        {
            return GetHandsCount() == 0;
        }

        public static int GetBuiltHandsCount()
        {
            return GetIntValue(BuiltHandsCountKey);
        }

        public static string GetValue(string key)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT value FROM key_value WHERE key = @key", conn))
            {
                cmd.Parameters.AddWithValue("key", key);
                return cmd.ExecuteScalar() as string;
            }
        }

        public static int GetIntValue(string key)
        {
            return int.Parse(GetValue(key), CultureInfo.InvariantCulture);
        }

        private static void SetValue(string key, string value)
        {
            "UPDATE key_value SET value = @value WHERE key = @key".ExecuteNonQuery(Parameter("key", key), Parameter("value", value));
        }

        public static void IncrementValue(string key, int increment)
        {
            "UPDATE key_value SET value = (value::integer + @increment)::text WHERE key = @key".ExecuteNonQuery(Parameter("key", key), Parameter("increment", increment));
        }

        public static bool IsHandHistoryConstistent
        {
            get { return GetValue(IsHandHistoryConsistentKey) == "1"; }
            set { SetValue(IsHandHistoryConsistentKey, value ? "1" : "0"); }
        }

        public static bool IsPlayersPdiConsistent
        {
            get { return GetValue(IsPlayersPdiConsistentKey) == "1"; }
            set { SetValue(IsPlayersPdiConsistentKey, value ? "1" : "0"); }
        }

        /// <summary>
        /// DateTime.MinValue while no hand has been imported.
        /// </summary>
        public static DateTime MaxDatePlayed
        {
            get { return GetDate(MaxDatePlayedKey, DateTime.MinValue); }
            set { SetValue(MaxDatePlayedKey, value.ToString("s", CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// DateTime.MaxValue while no hand has been imported.
        /// </summary>
        public static DateTime MinDatePlayed
        {
            get { return GetDate(MinDatePlayedKey, DateTime.MaxValue); }
            set { SetValue(MinDatePlayedKey, value.ToString("s", CultureInfo.InvariantCulture)); }
        }

        private static DateTime GetDate(string key, DateTime whenEmpty)
        {
            var value = GetValue(key);
            return string.IsNullOrEmpty(value) ? whenEmpty : DateTime.ParseExact(value, "s", CultureInfo.InvariantCulture);
        }

        private static NpgsqlParameter Parameter(string name, object value)
        {
            return new NpgsqlParameter(name, value);
        }
    }
}
