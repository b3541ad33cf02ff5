using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Runs SQL text on the database of ConnectionProvider, or on the connection given, which is
    /// closed afterwards.
    /// </summary>
    public static class QueryExtensions
    {
        /// <summary> Maps every row of the result; the rows are read before the connection closes. </summary>
        public static List<T> ExecuteQuery<T>(this string query, Func<IDataRecord, T> map, NpgsqlConnection connection = null)
        {
            List<T> result = new List<T>();
            using (NpgsqlConnection conn = Open(connection))
            using (NpgsqlCommand command = new NpgsqlCommand(query, conn))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(map(reader));
            }
            return result;
        }

        /// <returns> The number of rows affected. </returns>
        public static int ExecuteNonQuery(this string query, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlConnection conn = Open(null))
            using (NpgsqlCommand command = new NpgsqlCommand(query, conn))
            {
                command.Parameters.AddRange(parameters);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary> The first column of the first row as an int. </summary>
        public static int ExecuteInt(this string query, NpgsqlConnection connection = null)
        {
            using (NpgsqlConnection conn = Open(connection))
            using (NpgsqlCommand command = new NpgsqlCommand(query, conn))
                return Convert.ToInt32(command.ExecuteScalar());
        }

        private static NpgsqlConnection Open(NpgsqlConnection connection)
        {
            if (connection == null)
                return ConnectionProvider.GetOpened();
            if (connection.State != ConnectionState.Open)
                connection.Open();
            return connection;
        }
    }
}
