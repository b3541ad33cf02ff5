using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Which hands of the replayer's hand list stay shown.
    /// </summary>
    public class ReplayerHandListFilter
    {
        /// <summary>
        /// Only hands played at the table of TableFilterHand stay.
        /// </summary>
        public bool FilterByTable { get; set; }

        public Hand TableFilterHand { get; set; }

        public bool IsHit(Hand hand)
        {
            return !FilterByTable || (hand.Room == TableFilterHand.Room && hand.TableName == TableFilterHand.TableName);
        }
    }
}
