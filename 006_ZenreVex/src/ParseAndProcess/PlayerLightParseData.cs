using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What a light import learns about one player of a hand: the base stats (VPIP, PFR, limp)
    /// counted into the players' base stats.
    /// </summary>
    public class PlayerLightParseData : PlayerBaseStatsData
    {
        /// <summary>
        /// From a processed hand. Blind posts are not actions here: a player has a VPIP chance when
        /// he acted preflop, and a limp chance when nobody had raised before his first action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerLightParseData FromLivePlayerInfo(PlayerInHand player, Hand hand)
        {
            List<ActionInHand> preflopActions = hand.StreetDatas
                .Where(x => x.Street == Streets.Preflop)
                .SelectMany(x => x.Actions)
                .Where(x => x.Type != ActionTypes.Post && x.Type != ActionTypes.POSTSTRADDLE)
                .ToList();

            List<ActionInHand> playerActions = preflopActions.Where(x => x.Nickname == player.Nickname).ToList();
            ActionInHand firstAction = playerActions.FirstOrDefault();

            bool limpOpp = firstAction != null &&
                           preflopActions.TakeWhile(x => x != firstAction).All(x => x.Type != ActionTypes.Raise && x.Type != ActionTypes.Bet);

            return new PlayerLightParseData
            {
                Nickname = player.Nickname,
                VpipOpp = firstAction != null,
                DidVpip = player.DidVpip,
                DidPfr = playerActions.Any(x => x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet),
                LimpOpp = limpOpp,
                DidLimp = limpOpp && firstAction.Type == ActionTypes.Call
            };
        }
    }
}
