using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street of a hand: its board and actions, and the pot and player counts that Hand works
    /// out while processing.
    /// </summary>
    public class StreetData
    {
        public Streets Street { get; set; }

        public List<ActionInHand> Actions { get; set; } = new List<ActionInHand>();

        /// <summary>
        /// The whole board up to this street; null preflop.
        /// </summary>
        public List<Card> BoardCards { get; set; }

        /// <summary>
        /// The cards dealt on this street only (three on the flop, one on the turn and river).
        /// </summary>
        public List<Card> StreetBoardCards { get; set; }

        /// <summary>
        /// The card dealt on the turn or river; null on earlier streets.
        /// </summary>
        public Card BoardStreetCard { get; set; }

        public double InitialPot { get; set; }

        public double InitialPotInBB { get; set; }

        public int ActivePlayersCount { get; set; }

        public int PlayersInAllinCount { get; set; }

        public ActionTypes? LastActionType { get; set; }

        public bool ContainsAllinAction { get; set; }

        public bool ActionCapped { get; set; }

        /// <summary>
        /// The nicknames of the players who acted on the street, each once, in order of their first action.
        /// </summary>
        public IEnumerable<string> GetPlayersOnStreet()
        {
            return Actions.Select(a => a.Nickname).Distinct();
        }

        public static StreetData FromParsedData(StreetParsedData data)
        {
            var streetData = new StreetData
            {
                Street = data.Street,
                Actions = data.Actions?.Select(ActionInHand.FromParsedData).ToList() ?? new List<ActionInHand>()
            };

            if (data.Street != Streets.Preflop && !string.IsNullOrEmpty(data.Board))
            {
                // A street's number is the count of board cards once it is dealt (Streets), so
                // the cards of this street are the ones after the previous street's count.
                streetData.BoardCards = data.Board.ReadCards();
                int dealtBefore = data.Street == Streets.Flop ? 0 : (int)data.Street - 1;
                streetData.StreetBoardCards = streetData.BoardCards.Skip(dealtBefore).ToList();
                if (data.Street > Streets.Flop)
                    streetData.BoardStreetCard = streetData.BoardCards.Last();
            }

            return streetData;
        }
    }
}
