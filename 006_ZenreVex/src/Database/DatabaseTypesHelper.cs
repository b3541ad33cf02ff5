using System;
using System.Linq;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells what kind of database a server holds under a name, by asking each tracker's service.
    /// </summary>
    public static class DatabaseTypesHelper
    {
        /// <summary>
        /// True when the database is of at least one of the given types. H2N2 has no service here,
        /// so it never matches.
        /// </summary>
        public static bool VerifyAnyOfType(ServerConnection sc, string databaseName, DatabaseTypes types)
        {
            return Enum.GetValues(typeof(DatabaseTypes)).Cast<DatabaseTypes>()
                .Where(type => types.HasFlag(type))
                .Select(type => GetService(type, sc, databaseName))
                .Any(service => service != null && service.VerifyDatabaseType(null));
        }

        private static ISideTrackerService GetService(DatabaseTypes type, ServerConnection sc, string databaseName)
        {
            switch (type)
            {
                case DatabaseTypes.HM1:
                    return new HM1Service(databaseName, sc);
                case DatabaseTypes.HM2:
                    return new HM2Service(databaseName, sc);
                case DatabaseTypes.PT4:
                    return new PT4Service(databaseName, sc);
                case DatabaseTypes.H2N3:
                    return new H2N3Service { DatabaseName = databaseName, ServerConnection = sc };
                default:
                    return null;
            }
        }
    }
}
