using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Runs SQL text on the program's database (ConnectionProvider) or on a given connection,
    /// which is closed when the call is done.
    /// </summary>
    public static class QueryExtensions
    {
        public static int ExecuteNonQuery(this string query, params NpgsqlParameter[] parameters)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(query, conn))
            {
                cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rows are read lazily: the query runs when the result is enumerated.
        /// </summary>
        public static IEnumerable<T> ExecuteQuery<T>(this string query, Func<IDataRecord, T> read, NpgsqlConnection conn = null)
        {
            using (var connection = conn ?? ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(query, connection))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    yield return read(reader);
        }

        /// <summary>
        /// The first column of the first row; 0 when there is no row.
        /// </summary>
        public static int ExecuteInt(this string query, NpgsqlConnection conn = null)
        {
            using (var connection = conn ?? ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(query, connection))
                return Convert.ToInt32(cmd.ExecuteScalar());
        }

        public static string ExecuteString(this string query)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(query, conn))
                return cmd.ExecuteScalar()?.ToString();
        }
    }
}
