/*
 * Opens a PostgreSQL connection to the configured database; the static IConnectionProvider must be
 * set before GetOpened is called.
 */
using System.Runtime.CompilerServices;
using Npgsql;

namespace Common
{
  public class ConnectionProvider
  {
    public static IConnectionProvider IConnectionProvider;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static NpgsqlConnection GetOpened()
    {
      return IConnectionProvider.ServerConnection.Open(IConnectionProvider.DatabaseName);
    }
  }
}
