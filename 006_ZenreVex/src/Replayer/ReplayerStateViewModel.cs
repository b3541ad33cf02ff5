/*
 * Holds a list of seat models of its own type and a private list of board cards.
 */
namespace ZenreVex.Replayer
{
    using System.Collections.Generic;

    using global::Common;
    using Poker;

    public class ReplayerStateViewModel: ObservableObject 
    {
        public List<ReplayerStateViewModel> Seats { get; set; }

        private List<Card> Board { get; set; }
    }
}
