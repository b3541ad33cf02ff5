using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Decides which databases a database dialog offers.
    /// </summary>
    public interface IDatabaseFilter
    {
        bool HitsFilter(ServerConnection sc, string databaseName);
    }
}
