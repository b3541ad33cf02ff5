using System.Linq;
using Xunit;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    public class HandEvaluatorTests
    {
        private static PokerHand Best(string cards) => PokerHandEvaluator.GetBest5(cards.GetCards());

        [Theory]
        [InlineData("AhKhQhJhTh2c3d", PokerHands.StraightFlush, 14)]
        [InlineData("9s9h9d9c2h3h4h", PokerHands.Quads, 9)]
        [InlineData("7s7h7d2c2h2d5s", PokerHands.FullHouse, 7)]
        [InlineData("Ah9h5h3h2hKsKd", PokerHands.Flush, 14)]
        [InlineData("As2d3c4h5s9dKc", PokerHands.Straight, 5)]
        [InlineData("8s8d8c2h4hKsJd", PokerHands.Trips, 8)]
        [InlineData("KsKd4c4h2h2sAd", PokerHands.TwoPairs, 13)]
        [InlineData("QsQd4c7h2hAsJd", PokerHands.Pair, 12)]
        [InlineData("Qs9d4c7h2hAsJd", PokerHands.HighCard, 14)]
        public void BestHandIsRanked(string cards, PokerHands type, int topRank)
        {
            var hand = Best(cards);
            Assert.Equal(type, hand.Type);
            Assert.Equal(topRank, hand.TopCardNmb);
            Assert.Equal(5, hand.Cards.Count);
        }

        // Ties are decided by the ranks in order: for two pairs the high pair, the low pair, then
        // the best remaining card, which may beat the third pair.
        [Fact]
        public void TieBreakRanksFollowTheHand()
        {
            var twoPairs = Best("KsKd4c4h2h2sAd");
            Assert.Equal(new[] { 13, 4, 14, 0, 0 }, new[] { twoPairs.TopCardNmb, twoPairs.SecondCardNmb, twoPairs.ThirdCardNmb, twoPairs.FourthCardNmb, twoPairs.FifthCardNmb });

            var fullHouse = Best("7s7h7d2c2h2d5s");
            Assert.Equal(2, fullHouse.SecondCardNmb);

            var pairOnFlop = PokerHandEvaluator.Evaluate("QsQd4c".GetCards());
            Assert.Equal(new[] { 12, 4, 0 }, new[] { pairOnFlop.TopCardNmb, pairOnFlop.SecondCardNmb, pairOnFlop.ThirdCardNmb });
        }

        // Omaha plays exactly two pocket cards with three from the board: one heart in hand does
        // not make a flush with four on the board.
        [Fact]
        public void OmahaUsesTwoPocketAndThreeBoardCards()
        {
            var pocket = "Ah9s9d3c".GetCards();
            var board = "2h5h8hJhKc".GetCards();

            Assert.Equal(PokerHands.Flush, PokerHandEvaluator.GetBest5(pocket.Concat(board).ToList()).Type);
            var omaha = PokerHandEvaluator.GetBest5Omaha(pocket, board);
            Assert.Equal(PokerHands.Pair, omaha.Type);
            Assert.Equal(9, omaha.TopCardNmb);
        }
    }
}
