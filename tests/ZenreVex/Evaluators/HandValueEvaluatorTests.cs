using Xunit;
using ZenreVex;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Evaluators
{
    public class HandValueEvaluatorTests
    {
        private static HandValues Value(string cards, string board, Streets street = Streets.River, bool holdem = true)
            => HandValueEvaluator.GetHandValueMask(cards.GetCards(), new Board(board), street, holdem);

        // What the hole cards make with the board; a hand that the board makes alone is air.
        [Fact]
        public void HoleCardsAreValuedAgainstTheBoard()
        {
            Assert.Equal(HandValues.TopPair, Value("AhKd", "Ks7c2d", Streets.Flop));
            Assert.Equal(HandValues.PocketMiddlePair, Value("QhQd", "Ks7c2d", Streets.Flop));
            Assert.Equal(HandValues.Set, Value("7h7d", "Ks7c2d", Streets.Flop));
            Assert.Equal(HandValues.Trips, Value("7h2s", "Ks7c7d", Streets.Flop));
            Assert.Equal(HandValues.TwoPair, Value("AhKd", "AsKc2d", Streets.Flop));
            Assert.Equal(HandValues.Air, Value("QhJd", "Ks7c2d", Streets.Flop));
            Assert.Equal(HandValues.Air, Value("2c3c", "Ts9s8s7h6d"));
            Assert.Equal(HandValues.Straight, Value("Jc2c", "Ts9s8s7h6d"));
            // The turn is not dealt yet: no value.
            Assert.Equal((HandValues)0, Value("AhKd", "Ks7c2d", Streets.Turn));
        }

        // Omaha plays exactly two hole cards: one heart with four on the board makes no flush.
        [Fact]
        public void OmahaPlaysTwoHoleCards()
        {
            Assert.Equal(HandValues.Flush, Value("QhJc", "AhKh9h4h2c"));
            Assert.Equal(HandValues.Air, Value("QhJc7d6s", "AhKh9h4h2c", holdem: false));
            Assert.Equal(HandValues.Trips, Value("Kh3c4d5s", "Ks7c2dKd", Streets.Turn, false));
        }
    }
}
