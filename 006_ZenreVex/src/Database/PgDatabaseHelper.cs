/*
 * Runs PostgreSQL server and schema queries through Npgsql. These cover database existence, size
 * and listing, dropping a database, table and column checks, and the server version. It also
 * stores protobuf-serialized objects as large objects. ServerConnection-based calls open a
 * connection to the given server. The others use ConnectionProvider's opened connection. Every
 * method disposes its connection before returning.
 */
using System.Collections.Generic;
using Npgsql;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// Server-level PostgreSQL queries: databases, tables, columns and the server version. Calls
    /// without a connection argument go through ConnectionProvider.
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static bool DatabaseExists(string databaseName, ServerConnection sc)
        {
            using (var conn = sc.Open())
            using (var cmd = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", conn))
            {
                cmd.Parameters.AddWithValue("name", databaseName);
                // The query returns a row only for a matching datname, so ExecuteScalar gives null
                // when the database is missing.
                return cmd.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Pooled connections to the database are closed first, since the server refuses to drop a
        /// database that has open sessions.
        /// </summary>
        public static void DropDatabase(ServerConnection sc, string databaseName)
        {
            // ClearAllPools empties every Npgsql pool of the process, not only those of this
            // database.
            NpgsqlConnection.ClearAllPools();
            using (var conn = sc.Open())
            using (var cmd = new NpgsqlCommand($@"DROP DATABASE ""{databaseName.Replace("\"", "\"\"")}""", conn))
                cmd.ExecuteNonQuery();
        }

        public static string GetVersion()
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT version()", conn))
                return (string)cmd.ExecuteScalar();
        }

        public static bool TableExists(string tableName)
        {
            using (var conn = ConnectionProvider.GetOpened())
                return TableExists(tableName, conn);
        }

        public static bool TableExists(string tableName, string databaseName, ServerConnection sc)
        {
            using (var conn = sc.Open(databaseName))
                return TableExists(tableName, conn);
        }

        /// <summary>
        /// Only the public schema is searched, and table_name must match exactly. An unquoted table
        /// created in SQL is stored in lower case.
        /// </summary>
        public static bool TableExists(string tableName, NpgsqlConnection conn)
        {
            using (var cmd = new NpgsqlCommand("SELECT 1 FROM information_schema.tables WHERE table_schema = 'public' AND table_name = @name", conn))
            {
                cmd.Parameters.AddWithValue("name", tableName);
                return cmd.ExecuteScalar() != null;
            }
        }

        public static void AddColumnIfNotExists(string tableName, string columnName, string columnType)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand($"ALTER TABLE {tableName} ADD COLUMN IF NOT EXISTS {columnName} {columnType}", conn))
                cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// As an iterator, it opens the connection only when enumeration starts and keeps it open
        /// until the enumeration ends or is disposed.
        /// </summary>
        public static IEnumerable<string> GetAllDatabases(ServerConnection sc)
        {
            using (var conn = sc.Open())
            using (var cmd = new NpgsqlCommand("SELECT datname FROM pg_database WHERE NOT datistemplate AND datname <> 'postgres' ORDER BY datname", conn))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    yield return reader.GetString(0);
        }

        public static string GetDatabaseSizeString(ServerConnection sc, string databaseName)
        {
            using (var conn = sc.Open())
            using (var cmd = new NpgsqlCommand("SELECT pg_size_pretty(pg_database_size(@name))", conn))
            {
                cmd.Parameters.AddWithValue("name", databaseName);
                // pg_size_pretty gives a human-readable size text.
                return (string)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Stores the object, protobuf-serialized, as a new large object of the program's database
        /// and returns its oid.
        /// </summary>
        public static uint SerializeLargeObect<T>(T obj)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                var manager = new NpgsqlLargeObjectManager(conn);
                uint oid = manager.Create();
                using (var stream = manager.OpenReadWrite(oid))
                    Serializer.Serialize(stream, obj);
                transaction.Commit();
                return oid;
            }
        }

        public static T DeserializeLargeObject<T>(uint oid)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            using (var stream = new NpgsqlLargeObjectManager(conn).OpenRead(oid))
                return Serializer.Deserialize<T>(stream);
        }

        public static void DeleteLargeObject(uint oid)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                // Unlink deletes the large object; the deletion holds only after the commit below.
                new NpgsqlLargeObjectManager(conn).Unlink(oid);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Doubles single quotes, so the text can stand inside a quoted SQL string literal.
        /// </summary>
        public static string ReplacePgChars(this string text)
        {
            return text.Replace("'", "''");
        }
    }
}
