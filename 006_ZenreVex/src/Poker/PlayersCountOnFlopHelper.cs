namespace ZenreVex.Poker
{
    public static class PlayersCountOnFlopHelper
    {
        /// <summary>
        /// Four players or more share one value. Fewer than two (no flop was seen) reads as Two,
        /// the smallest value the enum has.
        /// </summary>
        public static PlayersCountOnFlop ToPlayersCountOnFlop(int playersCount)
        {
            if (playersCount >= 4)
                return PlayersCountOnFlop.FourOrMore;

            return playersCount == 3 ? PlayersCountOnFlop.Three : PlayersCountOnFlop.Two;
        }
    }
}
