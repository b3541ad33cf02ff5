/*
 * Accepts a database for import if it is of a known database type and is not the configured one.
 */
using Common;

namespace ZenreVex.Database
{
    public class DatabaseFilterImport : IDatabaseFilter
    {
        #region Implementation of IDatabaseFilter

        public bool HitsFilter(ServerConnection sc, string databaseName)
        {
            // A database is excluded only when both its server and its name match the
            // configuration.
            return (!sc.Equals(ConfigDbServer.I.ServerConnection) ||
                databaseName != ConfigDbServer.I.DatabaseName) &&
                   DatabaseTypesHelper.VerifyAnyOfType(sc, databaseName, DatabaseTypesExtensions.AllDatabaseTypes);
        }
        #endregion
    }
}
