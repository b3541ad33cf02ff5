using System;
using System.Collections.Generic;
using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// A side tracker whose hands sit in one table with growing ids: a database is recognised by
    /// its UniqueTable, and new hands are those above the last id read (the watermark).
    /// </summary>
    public abstract class SideTrackerServiceBase : ISideTrackerService
    {
        /// <summary>
        /// Zero until the first GetNewHands, which only records the newest id, so hands already in
        /// the tracker's database are not imported as new.
        /// </summary>
        private int lastImportedHandId;

        protected SideTrackerServiceBase(string databaseName, ServerConnection serverConnection)
        {
            DatabaseName = databaseName;
            ServerConnection = serverConnection;
        }

        public string DatabaseName { get; set; }

        public ServerConnection ServerConnection { get; set; }

        public abstract string UniqueTable { get; }

        public abstract int GetLastHandIdInDatabase();

        protected abstract string GetNewHandsQuery(int lastImportedHandId, int lastHandIdInDatabase);

        protected abstract string GetAllHandsQuery();

        protected abstract string GetAllHandsQuery(DateTime minDatePlayed);

        /// <summary>
        /// The watermark moves only once enumeration gets to the end, so a caller that stops early
        /// reads the same hands again next time.
        /// </summary>
        public virtual IEnumerable<string> GetNewHands()
        {
            var lastHandIdInDatabase = GetLastHandIdInDatabase();
            if (lastImportedHandId > 0)
                foreach (var hand in ReadHands(GetNewHandsQuery(lastImportedHandId, lastHandIdInDatabase)))
                    yield return hand;
            lastImportedHandId = lastHandIdInDatabase;
        }

        public IEnumerable<string> GetAllHands()
        {
            return ReadHands(GetAllHandsQuery());
        }

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            return ReadHands(GetAllHandsQuery(minDatePlayed));
        }

        public bool VerifyDatabaseType(NpgsqlConnection conn)
        {
            if (conn != null)
                return PgDatabaseHelper.TableExists(UniqueTable, conn);
            return PgDatabaseHelper.TableExists(UniqueTable, DatabaseName, ServerConnection);
        }

        /// <summary>
        /// The caller disposes the connection.
        /// </summary>
        protected NpgsqlConnection GetConnection()
        {
            return ServerConnection.Open(DatabaseName);
        }

        /// <summary>
        /// The first column of every row, through all the result sets a query has (PT4's queries
        /// have two).
        /// </summary>
        private IEnumerable<string> ReadHands(string query)
        {
            using (var conn = GetConnection())
            using (var cmd = new NpgsqlCommand(query, conn))
            using (var reader = cmd.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                        yield return reader[0].ToString();
                } while (reader.NextResult());
            }
        }
    }
}
