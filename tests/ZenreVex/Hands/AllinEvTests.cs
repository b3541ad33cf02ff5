/*
 * Checks all-in EV for Hold'em: each side pot is shared among its own contenders by their chance
 * to win it. Unknown cards are played out and ties are split. Players are matched to pots by
 * nickname.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hands
{
    public class AllinEvTests
    {
        private static AllinEvPlayerData Player(string nickname, string cards)
            => new AllinEvPlayerData { Nickname = nickname, Cards = new PocketCardsHoldem(cards) };

        /// <summary>
        /// A null board gives null board cards, for an all-in before the flop.
        /// </summary>
        private static SidePotData Pot(double size, string board, params string[] pretenders)
            => new SidePotData { PotSize = size, Pretenders = pretenders.ToList(), BoardCards = board?.GetCards() };

        // All-in on the turn: a set against a gutshot, which has 4 outs among the 44 unseen cards.
        [Fact]
        public void TurnAllinSharesThePotByOuts()
        {
            var result = AllinEvHelperNew.CalculateAllinEvHoldem(
                new List<AllinEvPlayerData> { Player("set", "7h7d"), Player("draw", "QhJh") },
                new List<SidePotData> { Pot(88, "AhKd7c2s", "set", "draw") });

            // The draw wins 4 of 44 rivers, so it takes 88 × 4 / 44 = 8 and the set the other 80.
            Assert.Equal(80, result.First(x => x.Nickname == "set").AllinEv, 6);
            Assert.Equal(8, result.First(x => x.Nickname == "draw").AllinEv, 6);
            Assert.Equal(4.0 / 44, result.First(x => x.Nickname == "draw").WinChance, 6);
        }

        // With the whole board known, each pot goes to the best hand among its own contenders; a
        // hand that only the board makes splits.
        [Fact]
        public void SidePotsGoToTheirOwnBestHandAndTiesSplit()
        {
            var players = new List<AllinEvPlayerData> { Player("short", "AsAc"), Player("mid", "KsKc"), Player("big", "QsQc") };
            var result = AllinEvHelperNew.CalculateAllinEvHoldem(players,
                new List<SidePotData> { Pot(30, "2h5d9cJd3s", "short", "mid", "big"), Pot(20, "2h5d9cJd3s", "mid", "big") });

            // Aces win the 30 pot that all three contest; the 20 side pot holds only kings and
            // queens, so kings take it and queens get nothing.
            Assert.Equal(30, result.First(x => x.Nickname == "short").AllinEv, 6);
            Assert.Equal(20, result.First(x => x.Nickname == "mid").AllinEv, 6);
            Assert.Equal(0, result.First(x => x.Nickname == "big").AllinEv, 6);

            var split = AllinEvHelperNew.CalculateAllinEvHoldem(
                new List<AllinEvPlayerData> { Player("a", "2c3c"), Player("b", "2d3d") },
                new List<SidePotData> { Pot(10, "AhKhQhJhTh", "a", "b") });
            // The tie halves the pot: 5 each, with a win chance of 0.5.
            Assert.All(split, x => Assert.Equal(5, x.AllinEv, 6));
            Assert.All(split, x => Assert.Equal(0.5, x.WinChance, 6));
        }
    }
}
