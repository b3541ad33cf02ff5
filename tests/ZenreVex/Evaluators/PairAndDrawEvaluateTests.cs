/*
 * Checks pair classification for Hold'em and Omaha hands, draw detection, and counting the ranks
 * that complete a straight. Hands are built from card strings. Pair checks evaluate
 * hero-plus-board and board-alone, then compare the two.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Evaluators
{
    public class PairAndDrawEvaluateTests
    {
        private static PairEvalRes HoldemPair(string hero, string board)
        {
            List<Card> heroCards = hero.GetCards(), boardCards = board.GetCards();
            var all = new List<Card>(heroCards);
            all.AddRange(boardCards);
            // The board is evaluated on its own as well, so a pair that only the board holds can
            // be told apart from one the hero makes.
            return new PairEvaluate(heroCards, PokerHandEvaluator.Evaluate(all), PokerHandEvaluator.Evaluate(boardCards)).GetPairType();
        }

        [Fact]
        public void HeroPairIsPlacedAgainstTheBoard()
        {
            var topPair = HoldemPair("AhKd", "Ks7c2d");
            Assert.True(topPair.IsPair);
            Assert.Equal(PairTypes.TopPair, topPair.PairType);
            // A king pairs the top board card, so AK on K-7-2 is top pair.
            Assert.Equal(1, topPair.KickerIndex);

            var pocket = HoldemPair("QhQd", "Ks7c2d");
            // Queens sit below the king and above the seven, so they are a middle pocket pair.
            Assert.Equal(PairTypes.PocketMiddlePair, pocket.PairType);
            Assert.Equal(1, pocket.KickerIndex);

            // A full house of board trips and a pocket pair still counts as that pair.
            Assert.Equal(PairTypes.OverPair, HoldemPair("AhAd", "9c9d9s").PairType);
            // Neither 2 nor 3 matches K, 7 or 9.
            Assert.False(HoldemPair("2h3d", "Ks7c9d").IsPair);
        }

        // Omaha plays exactly two hole cards: any other count in the hand value is refused.
        [Fact]
        public void OmahaPairUsesTwoHoleCards()
        {
            var pocket = "AhKd7s2c".GetCards();
            var board = "Ks8c3d".GetCards();
            // The best five cards use two hole cards, Ah and Kd, as Omaha requires.
            var hand = PokerHandEvaluator.Evaluate("AhKdKs8c3d".GetCards());

            var res = PairEvaluateOmaha.Evaluate(pocket, board, hand);
            Assert.True(res.IsPair);
            Assert.Equal(PairTypes.TopPair, res.PairType);

            // This hand takes only Kd from the pocket, so Evaluate must throw.
            var boardOnly = PokerHandEvaluator.Evaluate("KdKs8c3d2h".GetCards());
            Assert.Throws<System.InvalidOperationException>(() => PairEvaluateOmaha.Evaluate(pocket, "Ks8c3d2h".GetCards(), boardOnly));
        }

        [Fact]
        public void DrawsAreFoundOnFlopAndTurnOnly()
        {
            var openEnded = new DrawEvaluate_Holdem("8h9h".GetCards(), "7cTd2s".GetCards()).Evaluate();
            // 8-9 with 7 and T is four in a row, open at both ends, so it is a straight draw and
            // not a gutshot.
            Assert.True(openEnded.StraightDraw);
            Assert.False(openEnded.Gutshot);

            var nutFlushDraw = new DrawEvaluate_Holdem("AhKh".GetCards(), "Qh7h2c".GetCards()).Evaluate();
            Assert.True(nutFlushDraw.FlushDraw);
            // Four hearts headed by the ace: a flush draw with an ace high.
            Assert.True(nutFlushDraw.AhighInFDro);

            // Four hearts are present, but with five board cards the river is dealt and no draw is
            // reported.
            Assert.False(new DrawEvaluate_Holdem("8h9h".GetCards(), "7cTd2s3h4h".GetCards()).Evaluate().FlushDraw);
        }

        [Fact]
        public void StraightOutsCountBothEndsAndTheWheel()
        {
            // 5-6-7-8 is completed by a 4 or a 9: two ranks.
            Assert.Equal(2, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 5, 6, 7, 8 }, out _));
            Assert.Equal(1, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 5, 6, 8, 9 }, out var inside));
            // 5-6-8-9 needs only a 7, which is returned in the out parameter.
            Assert.Equal(7, inside);
            Assert.Equal(1, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 11, 12, 13, 14 }, out var broadway));
            // J-Q-K-A can only be completed below, by a ten.
            Assert.Equal(10, broadway);
            Assert.Equal(1, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 14, 2, 3, 5 }, out var wheel));
            // With A-2-3-5 the ace plays low, so a 4 completes the wheel.
            Assert.Equal(4, wheel);
            // No rank completes 2-6-10-K.
            Assert.Equal(0, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 2, 6, 10, 13 }, out _));
        }

        // A9 on KQJ: only a ten makes a straight (AKQJT or KQJT9), so it is one gutshot, not two.
        [Fact]
        public void TwoGutshotsToTheSameTenAreOneGutshot()
        {
            var draw = new DrawEvaluate_Holdem("Ah9c".GetCards(), "KdQsJh".GetCards()).Evaluate();
            Assert.True(draw.Gutshot);
            Assert.False(draw.StraightDraw);
        }
    }
}
