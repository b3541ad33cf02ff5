/*
 * Bundles a server connection, a database name and a database type in one object.
 */
namespace ZenreVex.Database
{
    public class DatabaseDialogResult
    {
        public global::Common.ServerConnection ServerConnection;
        public string DatabaseName;
        public DatabaseTypes DatabaseType;
    }
}
