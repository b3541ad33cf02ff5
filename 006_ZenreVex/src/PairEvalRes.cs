using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// The pair hero makes against the board: whether there is one, its type and the kicker index
    /// (1 for the best kicker).
    /// </summary>
    public class PairEvalRes
    {
        public bool IsPair { get; set; }

        public PairTypes PairType { get; set; }

        public int KickerIndex { get; set; }
    }
}
