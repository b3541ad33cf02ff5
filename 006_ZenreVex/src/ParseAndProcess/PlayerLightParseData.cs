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
            var preflopActions = hand.StreetDatas
                .Where(x => x.Street == Streets.Preflop)
                .SelectMany(x => x.Actions)
                .Where(x => x.Type != ActionTypes.Post && x.Type != ActionTypes.POSTSTRADDLE)
                .Select(x => (x.Nickname, (ActionTypes?)x.Type));

            PlayerLightParseData data = FromPreflopActions(player.Nickname, preflopActions);
            data.DidVpip = player.DidVpip;
            return data;
        }

        /// <summary>
        /// From a parsed hand, by the same rules; VPIP is money put in: a call, bet or raise, or an
        /// all-in the room writes without its type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerLightParseData FromParsedData(PlayerParsedData player, HandParseResult hand)
        {
            return FromPreflopActions(player.Nickname, PreflopActions(hand));
        }

        /// <summary>
        /// The preflop actions of a parsed hand; an all-in the room writes without its type (WPN,
        /// 888poker, PartyPoker, iPoker) is, as Hand.Process takes it, a raise when it goes past the
        /// biggest bet and a call when not. Its amount is what it adds, as are the raises of the
        /// rooms whose raises Process turns into totals; the other rooms' raises are totals.
        /// </summary>
        private static IEnumerable<(string Nickname, ActionTypes? Type)> PreflopActions(HandParseResult hand)
        {
            bool raiseAdds = hand.HhFormatRoom == Rooms.PartyPoker || hand.HhFormatRoom == Rooms.Pacific || hand.HhFormatRoom == Rooms.WinningPokerNetwork;
            var bets = hand.PlayersParseData.ToDictionary(x => x.Nickname, x => (x.PostedBigBlind == true || x.PostedBigBlindOutOfQueue == true ? hand.BBAmount ?? 0
                : x.PostedSmallBlind == true ? hand.SBAmount ?? 0 : 0) + (x.PostedStraddle ? hand.Straddle ?? 0 : 0));
            foreach (ActionParsedData action in hand.StreetsParseData.Where(x => x.Street == Streets.Preflop).SelectMany(x => x.Actions))
            {
                double bet = bets[action.Nickname], amount = action.Amount ?? 0;
                ActionTypes? type = action.Type ?? (action.IsAllin != true ? (ActionTypes?)null
                    : bet + amount > bets.Values.Max() + 0.001 ? ActionTypes.Raise : ActionTypes.Call);
                bets[action.Nickname] = action.Type == ActionTypes.Raise && !raiseAdds ? amount : bet + amount;
                yield return (action.Nickname, type);
            }
        }

        private static PlayerLightParseData FromPreflopActions(string nickname, IEnumerable<(string Nickname, ActionTypes? Type)> preflopActions)
        {
            var actions = preflopActions.ToList();
            var playerActions = actions.Where(x => x.Nickname == nickname).ToList();
            bool vpipOpp = playerActions.Count > 0;

            bool limpOpp = vpipOpp && actions.TakeWhile(x => x != playerActions[0]).All(x => x.Type != ActionTypes.Raise && x.Type != ActionTypes.Bet);

            return new PlayerLightParseData
            {
                Nickname = nickname,
                VpipOpp = vpipOpp,
                DidVpip = playerActions.Any(x => x.Type != ActionTypes.Fold && x.Type != ActionTypes.Check),
                DidPfr = playerActions.Any(x => x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet),
                LimpOpp = limpOpp,
                DidLimp = limpOpp && playerActions[0].Type == ActionTypes.Call
            };
        }
    }
}
