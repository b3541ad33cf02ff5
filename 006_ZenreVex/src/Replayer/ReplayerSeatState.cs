using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One seat in a replayed hand state, found by the player's nickname.
    /// </summary>
    public class ReplayerSeatState
    {
        public string Nickname { get; set; }

        public double BetAmount { get; set; }

        public double BetAmountInBB { get; set; }

        /// <summary>
        /// The state's last action when this seat made it, else null.
        /// </summary>
        public ActionInHand LastAction { get; set; }

        /// <summary>
        /// The seat has folded by this state; its cards stay listed for the fold's fade.
        /// </summary>
        public bool IsFolded { get; set; }

        public List<ReplayerCardViewModel> HiddenCards { get; set; }

        public List<ReplayerCardViewModel> VisibleCards { get; set; }
    }
}
