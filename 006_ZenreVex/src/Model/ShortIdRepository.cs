using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;

namespace ZenreVex.Model
{
    /// <summary>
    /// Pairs entity ids with the short ids the statistics are stored under, kept in a database
    /// table (long_id, short_id). An id met for the first time gets the lowest free short id,
    /// which is saved at once, so a short id never changes its entity.
    /// </summary>
    public abstract class ShortIdRepository
    {
        private readonly string _table;
        private readonly object _lock = new object();
        private Dictionary<int, ushort> _shortIds;
        private Dictionary<ushort, int> _longIds;

        protected ShortIdRepository(string table)
        {
            _table = table;
        }

        public ushort GetShort(int longId)
        {
            lock (_lock)
            {
                Load();
                if (_shortIds.TryGetValue(longId, out ushort shortId))
                    return shortId;

                shortId = (ushort)IdHelper.GenerateUniqueShortId(_longIds.Keys.Select(x => (int)x).ToList());
                ("INSERT INTO " + _table + " (long_id, short_id) VALUES (@long_id, @short_id)").ExecuteNonQuery(
                    new NpgsqlParameter("long_id", longId),
                    new NpgsqlParameter("short_id", (int)shortId));
                _shortIds.Add(longId, shortId);
                _longIds.Add(shortId, longId);
                return shortId;
            }
        }

        /// <summary>
        /// 0 for a short id no entity has.
        /// </summary>
        public int GetLongId(ushort shortId)
        {
            lock (_lock)
            {
                Load();
                return _longIds.TryGetValue(shortId, out int longId) ? longId : 0;
            }
        }

        private void Load()
        {
            if (_shortIds != null)
                return;

            var pairs = ("SELECT long_id, short_id FROM " + _table).ExecuteQuery(dr => new KeyValuePair<int, ushort>(dr[0].ToInt(), (ushort)dr[1].ToInt()));
            _shortIds = new Dictionary<int, ushort>();
            _longIds = new Dictionary<ushort, int>();
            foreach (var pair in pairs)
            {
                _shortIds[pair.Key] = pair.Value;
                _longIds[pair.Value] = pair.Key;
            }
        }
    }

    /// <summary>
    /// Short ids of filters (table filters_ids).
    /// </summary>
    public class FilterIdRepository : ShortIdRepository
    {
        public FilterIdRepository() : base("filters_ids")
        {
        }
    }

    public static class FilterGroupsIdExtensions
    {
        /// <summary>
        /// The id of the filter group stored under this short id (the program's filter groups
        /// repository).
        /// </summary>
        public static int GetFilterGroupLongId(this ushort shortId)
        {
            return Workflow.Get<FilterGroupsIdRepository>().GetLongId(shortId);
        }
    }

    /// <summary>
    /// Short ids of filter groups (table filter_groups_ids).
    /// </summary>
    public class FilterGroupsIdRepository : ShortIdRepository
    {
        public FilterGroupsIdRepository() : base("filter_groups_ids")
        {
        }
    }
}
