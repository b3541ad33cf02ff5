namespace ZenreVex.Hud
{
    using System.Collections.Generic;
    using System.Linq;
    using ZenreVex.Common;
    using ZenreVex.DataModel;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

    /// <summary>
    /// A player's state in a processed hand as the HUD's display conditions read it: the street,
    /// who is left and folded, the player's preflop line (open raise, 3-bet and the calls of them),
    /// whether the flop was heads-up, the effective stacks at the player's first action that put
    /// money in (in big blinds and in M; null before it) and the display filters hit.
    /// </summary>
    public static class PlayerDynamicDisplayDataHelper
    {
        public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitedDisplayFiltersIds)
        {
            return new PlayerDynamicDisplayData
            {
                Player = player.ToNicknameRoom(hand.Room),
                CurrentStreet = hand.StreetDatas?.LastOrDefault()?.Street ?? Streets.Preflop,
                PlayersLeftCount = hand.PlayersLeftCount,
                IsFolded = player.IsFolded,
                IsHeroFolded = hand.HeroPlayer?.IsFolded ?? false,
                OpenRaisedPreflop = player.OpenRaisedPreflop,
                CalledOpenRaisePreflop = player.CalledOpenRaisePreflop,
                Did3betPreflop = player.Did3betPreflop,
                Called3betPreflop = player.Called3betPreflop,
                IsHeadsUpOnFlop = player.WasHuOnFlop,
                EffStackOnFirstActionInBB = (player.EffStackOnFirstAction / hand.BBAmount)?.RoundDeviation(),
                EffStackOnFirstActionInM = (player.EffStackOnFirstAction / hand.M)?.RoundDeviation(),
                EffStackOnFirstActionAmongVpipedInBB = (player.EffStackAmongVpipedOnFirstAction / hand.BBAmount)?.RoundDeviation(),
                EffStackOnFirstActionAmongVpipedInM = (player.EffStackAmongVpipedOnFirstAction / hand.M)?.RoundDeviation(),
                HitedDisplayFiltersIds = new HashSet<int>(hitedDisplayFiltersIds ?? new List<int>())
            };
        }
    }
}
