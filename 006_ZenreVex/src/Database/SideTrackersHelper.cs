using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Finds which other tracker a database belongs to.
    /// </summary>
    public static class SideTrackersHelper
    {
        /// <summary>
        /// The service of the first tracker (HM1, HM2, PT4, then this program's own H2N3) whose
        /// tables the database has; null when it is none of them.
        /// </summary>
        public static ISideTrackerService GetSideTrackerService(ServerConnection sc, string databaseName)
        {
            return GetServices(sc, databaseName).FirstOrDefault(x => x.VerifyDatabaseType(null));
        }

        /// <summary> The tracker's name, as reported to telemetry: "HM1", "HM2", "PT4" or "H2N3". </summary>
        public static string GetSideTracker(ISideTrackerService service)
        {
            switch (service)
            {
                case HM1Service _:
                    return DatabaseTypes.HM1.ToString();
                case HM2Service _:
                    return DatabaseTypes.HM2.ToString();
                case PT4Service _:
                    return DatabaseTypes.PT4.ToString();
                case H2N3Service _:
                    return DatabaseTypes.H2N3.ToString();
                default:
                    return null;
            }
        }

        private static IEnumerable<ISideTrackerService> GetServices(ServerConnection sc, string databaseName)
        {
            yield return new HM1Service(databaseName, sc);
            yield return new HM2Service(databaseName, sc);
            yield return new PT4Service(databaseName, sc);
            yield return new H2N3Service { DatabaseName = databaseName, ServerConnection = sc };
        }
    }
}
