using System;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Beside QueryExtensions: a query whose answer is one text value.
    /// </summary>
    public static class QueryStringExtensions
    {
        /// <summary> The first column of the first row as text; null when there is no row or the value is NULL. </summary>
        public static string ExecuteString(this string query)
        {
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (NpgsqlCommand command = new NpgsqlCommand(query, conn))
            {
                object value = command.ExecuteScalar();
                return value == null || value is DBNull ? null : value.ToString();
            }
        }
    }
}
