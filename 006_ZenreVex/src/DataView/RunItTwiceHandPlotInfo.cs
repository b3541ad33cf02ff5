using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The two run-outs of a hand run twice: the board both runs share and each run's own cards.
    /// </summary>
    [ProtoContract]
    public class RunItTwiceHandPlotInfo
    {
        [ProtoMember(1)]
        public string BaseBoard;

        [ProtoMember(2)]
        public string FirstRunCards;

        [ProtoMember(3)]
        public string SecondRunCards;

        /// <summary>
        /// Cards (two characters each) that both boards hold at the same places from the start go
        /// to BaseBoard; the rest of each board is that run's cards.
        /// </summary>
        public static RunItTwiceHandPlotInfo FromRunItTwiceBoard(RunItTwiceBoard board)
        {
            string first = board.RunnedCards1 ?? string.Empty;
            string second = board.RunnedCards2 ?? string.Empty;
            int common = 0;
            while (common + 2 <= first.Length && common + 2 <= second.Length
                   && string.CompareOrdinal(first, common, second, common, 2) == 0)
                common += 2;

            return new RunItTwiceHandPlotInfo
            {
                BaseBoard = first.Substring(0, common),
                FirstRunCards = first.Substring(common),
                SecondRunCards = second.Substring(common)
            };
        }
    }
}
