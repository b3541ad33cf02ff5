// STAND-IN (in part): the engine that reads a player's preflop line (open raise, 3-bet and the calls
// of them), whether the flop was heads-up and the effective stacks at the first action is not in this
// tree. Those flags stay at their defaults; who the player is, the street, the players left, the
// folds and the display filters hit are read from the hand.
namespace ZenreVex.Hud
{
    using System.Collections.Generic;
    using System.Linq;
    using ZenreVex.DataModel;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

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
                HitedDisplayFiltersIds = new HashSet<int>(hitedDisplayFiltersIds ?? new List<int>())
            };
        }
    }
}
