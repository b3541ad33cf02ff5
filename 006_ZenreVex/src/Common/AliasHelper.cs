using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public static class AliasHelper
    {
        /// <summary>
        /// The first alias set to be integrated into the HUD that holds this player; null when none does.
        /// </summary>
        public static PlayerAlias FindIntegratedAlias(string nickname, Rooms room)
        {
            var player = new NicknameRoom { Nickname = nickname, Room = room };
            return Workflow.Get<Repository<PlayerAlias>>().ListObjectsThreadSafe
                .FirstOrDefault(x => x.IntegrateIntoHud && x.Contains(player));
        }

        /// <summary>
        /// The statistics of the players taken together (read on a worker thread): one player's
        /// own, or several players' added up as an alias's are; null for no players or when the
        /// single player has none.
        /// </summary>
        public static System.Threading.Tasks.Task<PlayerStatisticsData> GetPlayersPsdAsync(System.Collections.Generic.List<NicknameRoom> players)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var psdCache = Workflow.Get<PsdCache>();
                if (players.Count == 0)
                    return null;
                if (players.Count == 1)
                    return psdCache.GetPsd(players[0]);

                var allPsd = new PlayerStatisticsData { AliasPlayers = players.ToList() };
                foreach (var player in players)
                {
                    var playerPsd = psdCache.GetPsd(player);
                    if (playerPsd != null)
                    {
                        allPsd.AddData(playerPsd, false);
                        allPsd.AddReportData(playerPsd);
                    }
                }

                return allPsd;
            });
        }

        /// <summary>
        /// Every alias integrated into the HUD that holds this player.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<PlayerAlias> IntegratedAliasesContaining(NicknameRoom player)
        {
            return Workflow.Get<Repository<PlayerAlias>>().ListObjectsThreadSafe
                .Where(x => x.IntegrateIntoHud && x.Contains(player));
        }
    }
}
