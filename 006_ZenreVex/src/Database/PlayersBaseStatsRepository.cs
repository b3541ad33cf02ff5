namespace ZenreVex.Database
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using global::Common;
    using Npgsql;
    using ZenreVex.DataModel;
    using ZenreVex.Poker;

    /// <summary>
    /// Every player's preflop counters (BaseStats), kept in memory and in the players table. Auto
    /// import adds each new hand with UpdateBaseStats; FlushChanges writes the players that
    /// changed since the last flush.
    /// </summary>
    public class PlayersBaseStatsRepository
    {
        private readonly Dictionary<(Rooms room, string nickname), BaseStats> players = new Dictionary<(Rooms, string), BaseStats>();
        private readonly HashSet<(Rooms room, string nickname)> changedPlayers = new HashSet<(Rooms, string)>();
        private readonly object locker = new object();

        public bool IsLoaded { get; private set; }

        public void LoadInBackground()
        {
            Task.Factory.StartNew(Load);
        }

        public void Load()
        {
            var rows = "select room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands from players"
                .ExecuteQuery(dr => new
                {
                    Key = ((Rooms)dr[0].ToInt(), dr[1].ToString()),
                    Stats = new BaseStats
                    {
                        VpipCases = dr[2].ToInt(),
                        PfrCases = dr[3].ToInt(),
                        VpipOpps = dr[4].ToInt(),
                        LimpCases = dr[5].ToInt(),
                        LimpOpps = dr[6].ToInt(),
                        Hands = dr[7].ToInt()
                    }
                });

            lock (locker)
            {
                players.Clear();
                foreach (var row in rows)
                    players[row.Key] = row.Stats;
            }

            IsLoaded = true;
        }

        /// <summary>
        /// Blocks until Load has finished on another thread.
        /// </summary>
        public void WaitLoadingPlayers()
        {
            while (!IsLoaded)
            {
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <returns>null for a player without stats</returns>
        public BaseStats Get(string nickname, Rooms room)
        {
            lock (locker)
            {
                return players.TryGetValue((room, nickname), out BaseStats stats) ? stats : null;
            }
        }

        /// <summary>
        /// Counts one more hand of the player.
        /// </summary>
        public void UpdateBaseStats(PlayerBaseStatsData data, Rooms room)
        {
            var key = (room, data.Nickname);
            lock (locker)
            {
                if (!players.TryGetValue(key, out BaseStats stats))
                {
                    stats = new BaseStats();
                    players.Add(key, stats);
                }

                stats.Hands++;
                if (data.VpipOpp) stats.VpipOpps++;
                if (data.DidVpip) stats.VpipCases++;
                if (data.DidPfr) stats.PfrCases++;
                if (data.LimpOpp) stats.LimpOpps++;
                if (data.DidLimp) stats.LimpCases++;

                changedPlayers.Add(key);
            }
        }

        /// <summary>
        /// Writes the changed players: an update of their row, or a new row for a new player.
        /// </summary>
        public void FlushChanges()
        {
            List<((Rooms room, string nickname) key, BaseStats stats)> toSave;
            lock (locker)
            {
                toSave = changedPlayers.Select(x => (x, Copy(players[x]))).ToList();
                changedPlayers.Clear();
            }

            foreach (var player in toSave)
            {
                int updated = ("update players set vpip_cases = @vpip_cases, pfr_cases = @pfr_cases, vpip_opps = @vpip_opps, " +
                               "limp_cases = @limp_cases, limp_opps = @limp_opps, hands = @hands " +
                               "where room_id = @room_id and nickname = @nickname").ExecuteNonQuery(Parameters(player.key, player.stats));
                if (updated == 0)
                {
                    ("insert into players (room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands) " +
                     "values (@room_id, @nickname, @vpip_cases, @pfr_cases, @vpip_opps, @limp_cases, @limp_opps, @hands)")
                        .ExecuteNonQuery(Parameters(player.key, player.stats));
                }
            }
        }

        private static BaseStats Copy(BaseStats stats)
        {
            var copy = new BaseStats();
            copy.Add(stats);
            return copy;
        }

        private static NpgsqlParameter[] Parameters((Rooms room, string nickname) key, BaseStats stats)
        {
            return new[]
            {
                new NpgsqlParameter("room_id", (int)key.room),
                new NpgsqlParameter("nickname", key.nickname),
                new NpgsqlParameter("vpip_cases", stats.VpipCases),
                new NpgsqlParameter("pfr_cases", stats.PfrCases),
                new NpgsqlParameter("vpip_opps", stats.VpipOpps),
                new NpgsqlParameter("limp_cases", stats.LimpCases),
                new NpgsqlParameter("limp_opps", stats.LimpOpps),
                new NpgsqlParameter("hands", stats.Hands)
            };
        }
    }
}
