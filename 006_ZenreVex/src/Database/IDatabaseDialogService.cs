using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Asks the user for a PostgreSQL server and a database on it.
    /// </summary>
    public interface IDatabaseDialogService
    {
        /// <returns>Null when the dialog was cancelled.</returns>
        DatabaseDialogResult ShowDialog(ServerConnection serverConnection, DatabaseTypes databaseTypes, string databaseName, bool isNew, bool showOldRanges, IDatabaseFilter filter = null);
    }
}
