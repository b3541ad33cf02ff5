using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One hand in the replayer's hand list, with the pot, showdown and hero figures the list
    /// shows (see ReplayerHandListItemHelper).
    /// </summary>
    public class ReplayerHandListItem
    {
        public Hand Hand { get; set; }

        public double FinalPot { get; set; }

        public bool HasShowdown { get; set; }

        public bool HeroDidVpip { get; set; }

        public double HeroAmountWon { get; set; }

        /// <summary>
        /// The player to seat in the preferred seat when the hand is opened, if any.
        /// </summary>
        public PlayerInHand FocusedPlayer { get; set; }
    }
}
