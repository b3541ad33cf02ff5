/*
 * Checks that recorded actions come only from players still able to act, and that the number of
 * such players fits how the hand ended. Two nickname lists start from the same eligible players.
 * One shrinks as each player first acts preflop. The other shrinks as players fold or go all-in on
 * any street. Postflop streets and the end-of-hand count are checked only when hand.SomebodyDidVip
 * is set and a voluntary preflop action occurred.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using Action = ZenreVex.Poker.ActionTypes;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandActionOnStreet : IVerifyHand
    {
        public void Verify(Hand hand)
        {
            // Players whose blind takes their whole starting stack are left out of both lists.
            List<string> activePlayersWith = hand.Players
                .Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Nickname).ToList();
            StreetData preflopStreetData = hand.StreetDatas.Where(x => x.Street == Streets.Preflop).First();

            // Separate copy: it drops a player only on a fold or all-in, so it holds who may still
            // act.
            List<string> actionShouldBeOn = (from action in activePlayersWith select action).ToList();

            ActionInHand lastAction = null;
            bool hasVoluntaryActions = false;
            foreach (ActionInHand action in preflopStreetData.Actions)
            {
                // Remove does nothing when the nickname is already gone, so a repeat action leaves
                // this list unchanged.
                activePlayersWith.Remove(action.Nickname);

                // Rejects a player acting after their own fold or all-in, or one who was never
                // eligible.
                if (!actionShouldBeOn.Contains(action.Nickname))
                {
                    throw new InvalidHandDataException(string.Format("Action {0} was out of order", action), hand);
                }

                if (action.IsAllin || action.Type == Action.Fold)
                {
                    actionShouldBeOn.Remove(action.Nickname);
                }

                if (action.Type == Action.Fold)
                {
                    continue;
                }

                lastAction = action;

                // All-ins don't count, so a preflop made only of folds and all-ins leaves this
                // false.
                if (!action.IsAllin)
                    hasVoluntaryActions = true;
            }
            
            if(hand.SomebodyDidVip && hasVoluntaryActions) {
                foreach (StreetData streetData in hand.StreetDatas.Where(x => x.Street != Streets.None && x.Street != Streets.Preflop))
                {
                    // With two or more players left, each must act on the street unless its first
                    // action is a fold. Example: three left, two distinct nicknames and a leading
                    // bet throws.
                    if (actionShouldBeOn.Count > 1)
                    {
                        if (actionShouldBeOn.Count !=
                            streetData.Actions.Select(x => x.Nickname).Distinct().Count())
                        {
                            if (streetData.Actions.FirstOrDefault()?.Type != Action.Fold)
                                throw new InvalidHandDataException(
                                    $"Wrong count of player involved in the actions on {streetData.Street}", hand);
                        }
                    }

                    foreach (ActionInHand action in streetData.Actions)
                    {
                        if (!actionShouldBeOn.Contains(action.Nickname))
                        {
                            throw new InvalidHandDataException(string.Format("Action {0} was out of order", action),
                                hand);
                        }

                        if (action.IsAllin || action.Type == Action.Fold)
                        {
                            actionShouldBeOn.Remove(action.Nickname);
                        }

                        if (action.Type != Action.Fold)
                        {
                            lastAction = action;
                        }
                    }
                }

                // Without a showdown, any count other than one is accepted only if the last
                // non-fold action was an all-in.
                if(!hand.HasShowDown && actionShouldBeOn.Count != 1) {
                    if(lastAction == null || ( !lastAction.IsAllin && actionShouldBeOn.Count != 1)) {
                        throw new InvalidHandDataException(string.Format("Invalid players count = {0} left at the end of the hand without a showdown", actionShouldBeOn.Count), hand);
                    }
                }
            }

            if (activePlayersWith.Count > 0 && hand.SomebodyDidVip && hasVoluntaryActions)
            {
                throw new InvalidHandDataException(string.Format("Player \"{0}\" have not made any action preflop but should", activePlayersWith.AggregateToStr(",")), hand);
            }

            if (!hand.SomebodyDidVip)
            {
                // With no voluntary action, exactly one eligible player must lack a preflop
                // action. Example: six eligible players and five folds leave one.
                if (!hasVoluntaryActions && activePlayersWith.Count != 1)
                    throw new InvalidHandDataException(
                        $"Everyone folded but players count without action should be 1 but {activePlayersWith.Count}", hand);
            }
        }
    }
}
