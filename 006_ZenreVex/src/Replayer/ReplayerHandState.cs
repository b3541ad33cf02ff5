/*
 * Holds one step of a replayed hand: seats, board cards, pot in chips and big blinds, pot odds,
 * street and the last action, with flags that mark the first, final and board-dealing steps.
 */
namespace ZenreVex.Replayer
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Common;
    using Poker;
    using ParseAndProcess;

    public class ReplayerHandState
    {
        public int StateIndex { get; set; }

        public List<ReplayerSeatState> Seats;

        public List<Card> BoardCards { get; set; }

        public double Pot { get; set; }

        public double PotInBB { get; set; }

        public double InitialPot { get; set; }

        public double InitialPotInBB { get; set; }

        public PotOdds PotOdds { get; set; }

        public bool IsFinalState { get; set; }

        public bool IsBoardDealingState { get; set; }

        public Streets Street { get; set; }

        public bool IsFirstState { get; set; }

        public ActionInHand LastActionInHand { get; set; }

        public ReplayerRunItTwiceBoardState RunItTwiceBoardState { get; set; }

        /// <summary>
        /// Run-it-twice is decided only by whether the second-board state is set.
        /// </summary>
        public bool IsRunningTwice => RunItTwiceBoardState != null;

        /// <summary>
        /// Returns the first seat whose nickname matches exactly, or null when none does.
        /// </summary>
        public ReplayerSeatState GetSeatState(string nickname) => Seats.FirstOrDefault(x => x.Nickname == nickname);

        public override string ToString() =>
            IsBoardDealingState ? BoardCards.AggregateToStr(x => x.Abbreviation, " ") : LastActionInHand.ToString();
    }
}
