using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// The two boards of a hand run twice, as card strings (e.g. "AhKd2c7s9h"), and the street
    /// after which the runouts split.
    /// </summary>
    public class RunItTwiceBoard
    {
        public RunItTwiceBoard(string runnedCards1, string runnedCards2, Streets runItTwiceStreet)
        {
            RunnedCards1 = runnedCards1;
            RunnedCards2 = runnedCards2;
            RunItTwiceStreet = runItTwiceStreet;
        }

        public string RunnedCards1 { get; private set; }

        public string RunnedCards2 { get; private set; }

        public Streets RunItTwiceStreet { get; private set; }
    }
}
