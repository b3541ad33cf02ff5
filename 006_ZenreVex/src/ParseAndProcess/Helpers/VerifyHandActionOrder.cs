/*
 * Checks that actions on every street follow seat order among players who can still act. Preflop
 * order comes from PositionsPreflopComparer. Players who fold or go all-in are dropped, and the
 * rest are re-sorted with PositionsPostflopComparer for later streets. VerifyPositionOrder checks
 * each action against the previous one, treating the expected list as a cycle so that action wraps
 * back to the first player.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using Action = ZenreVex.Poker.ActionTypes;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandActionOrder : IVerifyHand
    {
        public void Verify(Hand hand)
        {
            var positionsWith = hand.Players.Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Position).ToList();
            List<Positions> activePositionsWith = positionsWith.ToList();
            // Unsorted until preflop ends; it collects the players who can still act on later
            // streets.
            List<Positions> activePositionsWithAll = positionsWith.ToList();

            activePositionsWith.SortBy(x => x, new PositionsPreflopComparer());
            List<Positions> preflopActionShouldBe = activePositionsWith.ToList();

            ActionInHand prev = null;
            foreach (ActionInHand action in hand.GetStreetData(Streets.Preflop).Actions)
            {
                if (!VerifyPositionOrder(action.Position, prev?.Position, preflopActionShouldBe, hand))
                {
                    throw new InvalidHandDataException(string.Format("Action {0} is out of order", action), hand);
                }

                // The previous actor is removed only after the current action is checked, so
                // VerifyPositionOrder can still find its index.
                if (prev != null && (prev.IsAllin || prev.Type == Action.Fold))
                {
                    preflopActionShouldBe.Remove(prev.Position);
                }

                prev = action;

                if (action.IsAllin || action.Type == Action.Fold)
                {
                    activePositionsWith.Remove(action.Position);
                    activePositionsWithAll.Remove(action.Position);
                }
            }
            
            activePositionsWithAll.SortBy(x => x, new PositionsPostflopComparer(hand.ActivePlayersCount));
            List<Positions> actionShouldBe = activePositionsWithAll.ToList();
            
            foreach (StreetData streetData in hand.StreetDatas.Where(x => x.Street != Streets.None && x.Street != Streets.Preflop))
            {
                // Each street restarts from the first remaining position with a fresh copy.
                // Removals from activePositionsWithAll carry over, so later streets skip players
                // who folded or went all-in.
                actionShouldBe = activePositionsWithAll.ToList();
                prev = null;

                foreach (ActionInHand action in streetData.Actions)
                {
                    if (!VerifyPositionOrder(action.Position, prev?.Position, actionShouldBe, hand))
                    {
                        throw new InvalidHandDataException(string.Format("Action {0} is out of order", action), hand);
                    }

                    if (prev != null && (prev.IsAllin || prev.Type == Action.Fold))
                    {
                        actionShouldBe.Remove(prev.Position);
                    }

                    prev = action;

                    if (action.IsAllin || action.Type == Action.Fold)
                    {
                        activePositionsWithAll.Remove(action.Position);
                    }
                }
            }
        }

        private bool VerifyPositionOrder(Positions position, Positions? previous, List<Positions> set, Hand hand)
        {
            // The first action must come from the head of the list. First() throws on an empty
            // list.
            if (previous == null)
            {
                return set.First() == position;
            }

            if (previous.Value == set.Last())
            {
                return set.First() == position;
            }

            int positionIndex = set.IndexOf(position);
            int previousIndex = set.IndexOf(previous.Value);

            // A missing position means the actor was already removed or was never eligible.
            if (positionIndex == -1 || previousIndex == -1)
            {
                throw new InvalidHandDataException("Positions set should contain previous and next positions", hand);
            }

            // Example: in a set of three with the previous actor at index 1, only index 2 is
            // valid.
            return positionIndex == previousIndex + 1;
        }
    }
}
