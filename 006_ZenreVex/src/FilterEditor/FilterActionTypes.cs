/*
 * Lists the actions a filter row can use, split into the player's actions and a villain's actions.
 * The helper maps an ActionTypes and an actor flag to one of these values, and maps a value back
 * to its ActionTypes and its actor. Whether a value is the player's depends on the enum order.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// An action of a filter row as the editor offers it: who acts (the player or a villain) and
    /// what he does.
    /// </summary>
    public enum FilterActionTypes
    {
        /// <summary>
        /// The player's values must stay before the villain's values, since IsPlayersAction
        /// compares positions.
        /// </summary>
        PlayerBets,
        PlayerCalls,
        PlayerRaises,
        PlayerFolds,
        PlayerChecks,
        VillainBets,
        VillainCalls,
        VillainRaises,
        VillainFolds,
        VillainChecks
    }

    /// <summary>
    /// Turns a FilterActionTypes into the action type and actor of an ActionInFilter, and back.
    /// </summary>
    public static class FilterActionTypesHelper
    {
        /// <summary>
        /// Only bet, call, raise, fold and check are mapped; any other ActionTypes throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static FilterActionTypes GetType(ActionTypes type, bool isPlayersAction)
        {
            switch (type)
            {
                case ActionTypes.Bet:
                    return isPlayersAction ? FilterActionTypes.PlayerBets : FilterActionTypes.VillainBets;
                case ActionTypes.Call:
                    return isPlayersAction ? FilterActionTypes.PlayerCalls : FilterActionTypes.VillainCalls;
                case ActionTypes.Raise:
                    return isPlayersAction ? FilterActionTypes.PlayerRaises : FilterActionTypes.VillainRaises;
                case ActionTypes.Fold:
                    return isPlayersAction ? FilterActionTypes.PlayerFolds : FilterActionTypes.VillainFolds;
                case ActionTypes.Check:
                    return isPlayersAction ? FilterActionTypes.PlayerChecks : FilterActionTypes.VillainChecks;
            }

            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        public static ActionTypes GetActionType(FilterActionTypes type)
        {
            switch (type)
            {
                case FilterActionTypes.PlayerBets:
                case FilterActionTypes.VillainBets:
                    return ActionTypes.Bet;
                case FilterActionTypes.PlayerCalls:
                case FilterActionTypes.VillainCalls:
                    return ActionTypes.Call;
                case FilterActionTypes.PlayerRaises:
                case FilterActionTypes.VillainRaises:
                    return ActionTypes.Raise;
                case FilterActionTypes.PlayerFolds:
                case FilterActionTypes.VillainFolds:
                    return ActionTypes.Fold;
                // Check is returned for PlayerChecks, VillainChecks and any value outside the
                // enum.
                default:
                    return ActionTypes.Check;
            }
        }

        public static bool IsPlayersAction(FilterActionTypes type)
        {
            // PlayerChecks is the last of the player's values. For example, PlayerFolds gives true
            // and VillainBets gives false.
            return type <= FilterActionTypes.PlayerChecks;
        }
    }
}
