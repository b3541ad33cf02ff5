/*
 * Holds the two separate sets of board cards used when a hand runs twice.
 */
namespace ZenreVex.Replayer
{
    using System.Collections.Generic;

    using ZenreVex.Poker;

    public class ReplayerRunItTwiceBoardState
    {
        public List<Card> FirstRunCards { get; set; }

        public List<Card> SecondRunCards { get; set; }
    }
}
