using System.Linq;
using Common;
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
        /// Every alias integrated into the HUD that holds this player.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<PlayerAlias> IntegratedAliasesContaining(NicknameRoom player)
        {
            return Workflow.Get<Repository<PlayerAlias>>().ListObjectsThreadSafe
                .Where(x => x.IntegrateIntoHud && x.Contains(player));
        }
    }
}
