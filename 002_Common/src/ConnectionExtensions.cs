/*
 * Opens PostgreSQL connections through Npgsql from a ServerConnection, either probing whether a
 * connection can be made or returning a live connection the caller must dispose. Both the probe
 * and the parameterless Open route through Open with a database name.
 */
using System;
using System.Runtime.CompilerServices;
using Npgsql;

namespace Common
{
    public static class ConnectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryOpen(this ServerConnection sc)
        {
            try
            {
                // Opens the postgres database and disposes it at once; any exception, including
                // the wrapped InvalidOperationException, becomes false.
                using (sc.Open())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection Open(this ServerConnection sc)
        {
            return sc.Open("postgres");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection Open(this ServerConnection sc, string dbName)
        {
            try
            {
                // Builds the connection string by appending Database=dbName directly after sc's
                // string form, with no separator added here.
                var pgsConnection = new NpgsqlConnection(sc + $@"Database={dbName}");
                pgsConnection.Open();
                return pgsConnection;
            }
            catch (Exception ex)
            {
                // Any failure while building or opening is rethrown as InvalidOperationException,
                // with the original exception kept as the inner exception.
                throw new InvalidOperationException("Failed to open database connection. Please, check your PostgreSQL database settings and reboot your computer.", ex);
            }
        }
    }
}
