using Common;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// The large_objects table names the large objects of the database: one oid under each name.
    /// </summary>
    public static class LargeObjectsTableHelper
    {
        public static void CreateTableIfNotExists()
        {
            "CREATE TABLE IF NOT EXISTS large_objects (name text PRIMARY KEY, object_id oid)".ExecuteNonQuery();
        }

        /// <summary> The oid stored under the name; null when there is none. </summary>
        public static uint? GetObjectId(string name)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var command = new NpgsqlCommand("SELECT object_id FROM large_objects WHERE name = @name", conn))
            {
                command.Parameters.AddWithValue("name", name);
                object value = command.ExecuteScalar();
                return value == null || value is System.DBNull ? (uint?)null : (uint)value;
            }
        }

        /// <summary> Stores the oid under the name, replacing the one stored before. </summary>
        public static void SetObjectId(string name, uint objectId)
        {
            "INSERT INTO large_objects (name, object_id) VALUES (@name, @object_id) ON CONFLICT (name) DO UPDATE SET object_id = EXCLUDED.object_id"
                .ExecuteNonQuery(new NpgsqlParameter("name", name), new NpgsqlParameter("object_id", NpgsqlTypes.NpgsqlDbType.Oid) { Value = objectId });
        }
    }
}
