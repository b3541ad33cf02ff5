/*
 * Records the actions of one street in order and converts to and from StreetData. Each action is
 * mapped with the owning hand's state.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Live
{
    public class StreetState
    {
        public Poker.Streets Street;
        public List<ActionLive> Actions = new List<ActionLive>();

        public void AddAction(ActionLive actionLive)
        {
            Actions.Add(actionLive);
        }

        public static StreetState FromStreetData(StreetData streetData, HandStateLive hand)
        {
            return new StreetState
            {
                Street = streetData.Street,
                Actions = streetData.Actions.ToList(x => ActionLive.FromActionInHand(x, hand)),
            };
        }

        /// <summary>
        /// Preflop gets no board cards. The card added on the street is set only for streets after
        /// the flop.
        /// </summary>
        public StreetData ToStreetData(BoardStateLive boardState)
        {
            return new StreetData
            {
                Street = Street,
                Actions = Actions.ToList(x => x.ToActionInHand()),
                BoardCards = Street != Poker.Streets.Preflop ? boardState.GetBoardCards(Street) : null,
                StreetBoardCards = Street != Poker.Streets.Preflop ? boardState.GetStreetCards(Street) : null,
                BoardStreetCard = Street > Poker.Streets.Flop ? boardState.Board.GetBoardLastCard(Street) : null,
            };
        }

        /// <summary>
        /// Throws InvalidHandDataException at the first difference: the street, then the action
        /// count, then the actions one by one by index, so the same actions in a different order
        /// also fail.
        /// </summary>
        public void CompareOrThrow(StreetState other)
        {
            if (Street != other.Street)
                throw new InvalidHandDataException("StreetState.Street comparison failed", null);
            if (Actions.Count != other.Actions.Count)
                throw new InvalidHandDataException("Actions.Count comparison failed", null);
            for (var i = 0; i < Actions.Count; i++)
            {
                if (!Actions[i].Equals(other.Actions[i]))
                    throw new InvalidHandDataException(string.Format("Actions[{0}] comparison failed: {1} vs. {2}",
                        i, Actions[i], other.Actions[i]), null);
            }
        }
    }
}
