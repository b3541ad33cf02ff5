/*
 * Finds the hands in handhistory whose hh_id is above the last-built marker kept in key_value,
 * counts them, and moves the markers once a caller has built hands. Every query embeds the same
 * Unbuilt condition, so they all agree on which hands are unbuilt. After building, a caller sets
 * the marker to the highest hh_id it built and adds the number of hands to the built count.
 * ClearAllStatistics sets both markers to '0', so hands with hh_id above 0 read as unbuilt again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using Npgsql;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public interface IUnbuiltHandsProvider
    {
        IEnumerable<Hand> GetUnbuiltHands();
        /// <summary>
        /// The DateTime overloads also keep only hands whose date_played is on or after
        /// minDatePlayed.
        /// </summary>
        IEnumerable<Hand> GetUnbuiltHands(DateTime minDatePlayed);
        int GetUnbuiltHandsCount();
        int GetUnbuiltHandsCount(DateTime minDatePlayed);
        bool HasBuiltHands();
        bool HasUnbuiltHands();
    }

    /// <summary>
    /// Hands stored but not yet built into the statistics: those whose id is above the id of the
    /// last built hand (hh_id_of_last_built_hand in key_value). The count of built hands is kept
    /// in key_value as well.
    /// </summary>
    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        private const string LastBuiltHandIdKey = "hh_id_of_last_built_hand";
        /// <summary>
        /// The value stored under the key is cast to integer, so it must hold digits. If the key
        /// row is missing, the subquery yields NULL, the comparison is never true, and no hand
        /// counts as unbuilt.
        /// </summary>
        private const string Unbuilt = "hh_id > (SELECT value::integer FROM key_value WHERE key = '" + LastBuiltHandIdKey + "')";

        public IEnumerable<Hand> GetUnbuiltHands()
        {
            // Rows come in ascending hh_id order, so the last hand read has the highest id and can
            // be passed to SetLastBuiltHandId.
            return ReadHands("SELECT hh_id, room_id, hh FROM handhistory WHERE " + Unbuilt + " ORDER BY hh_id", null);
        }

        public IEnumerable<Hand> GetUnbuiltHands(DateTime minDatePlayed)
        {
            return ReadHands("SELECT hh_id, room_id, hh FROM handhistory WHERE " + Unbuilt + " AND date_played >= @min ORDER BY hh_id", minDatePlayed);
        }

        public int GetUnbuiltHandsCount()
        {
            return ("SELECT count(*) FROM handhistory WHERE " + Unbuilt).ExecuteInt();
        }

        public int GetUnbuiltHandsCount(DateTime minDatePlayed)
        {
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT count(*) FROM handhistory WHERE " + Unbuilt + " AND date_played >= @min", conn))
            {
                cmd.Parameters.AddWithValue("min", minDatePlayed);
                // In PostgreSQL, count(*) returns a bigint, and Convert.ToInt32 throws if the
                // count exceeds the int range.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public bool HasBuiltHands()
        {
            // This checks the stored built-hands count, not the hh_id marker.
            return DatabaseService.GetBuiltHandsCount() > 0;
        }

        public bool HasUnbuiltHands()
        {
            return GetUnbuiltHandsCount() > 0;
        }

        /// <summary> Hands up to this hh_id count as built. </summary>
        public static void SetLastBuiltHandId(int hhId)
        {
            "UPDATE key_value SET value = @id WHERE key = @key".ExecuteNonQuery(
                new NpgsqlParameter("id", hhId.ToString(CultureInfo.InvariantCulture)),
                new NpgsqlParameter("key", LastBuiltHandIdKey));
        }

        public static void IncreamentBuiltHandsCount(int count)
        {
            DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, count);
        }

        /// <summary>
        /// Deletes the players' statistics and marks every hand and tournament summary unbuilt; the
        /// statistics held in memory are dropped through StatisticsCleared.
        /// </summary>
        public static void ClearAllStatistics()
        {
            "DELETE FROM player_pdi".ExecuteNonQuery();
            "UPDATE key_value SET value = '0' WHERE key IN (@built, @lastBuilt, @maxSummary, @summariesBuilt)".ExecuteNonQuery(
                new NpgsqlParameter("built", DatabaseService.BuiltHandsCountKey),
                new NpgsqlParameter("lastBuilt", LastBuiltHandIdKey),
                new NpgsqlParameter("maxSummary", DatabaseService.MaxImportedSummaryIdKey),
                new NpgsqlParameter("summariesBuilt", "tournament_summaries_built_count"));
            // The event is published only after the database rows are reset, so listeners that
            // reload see the cleared state.
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Publish(null);
        }

        /// <summary> Read row by row; hands that can't be parsed are skipped. </summary>
        private static IEnumerable<Hand> ReadHands(string query, DateTime? minDatePlayed)
        {
            // As an iterator, this opens the connection only when enumeration starts. It stays
            // open until the enumeration ends or the enumerator is disposed.
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(query, conn))
            {
                // The @min parameter is added only for the date-filtered query, which is the only
                // one that references it.
                if (minDatePlayed != null)
                    cmd.Parameters.AddWithValue("min", minDatePlayed.Value);
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Hand hand = Hand.FromDatabaseHh(reader.GetInt32(0), (Rooms)Convert.ToInt32(reader[1]), reader.GetString(2));
                        if (hand != null)
                            yield return hand;
                    }
                }
            }
        }
    }
}
