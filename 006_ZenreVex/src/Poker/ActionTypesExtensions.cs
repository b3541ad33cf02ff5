/*
 * Maps poker actions between the ActionTypes enum, several text forms and JalriVo.ActionType, and
 * sorts actions into two groups. Fold, Call and Raise form one group and Bet and Check the other,
 * and GetAnalogActionTypes, IsAnalogueTo and IsRaiseGroup all follow that split. Text output comes
 * in full, lower-case, plural and one-letter forms, and the string parser reads back the full and
 * plural forms in either case. The static methods share no state, so they can be called in any
 * order.
 */
namespace ZenreVex.Poker
{
    using JetBrains.Annotations;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Conversions between ActionTypes, their text labels and JalriVo.ActionType; every switch
    /// covers Fold, Check, Bet, Raise and Call, and any other value throws.
    /// </summary>
    public static class ActionTypesExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ActionTypes> GetAnalogActionTypes([JetBrains.Annotations.NotNull] this ActionTypes action)
        {
            // Returns the other members of the caller's group and never the action itself. A new
            // list is built on every call, so callers may change it without affecting later calls.
            switch (action)
            {
                case ActionTypes.Bet:
                    return new List<ActionTypes> { ActionTypes.Check };
                case ActionTypes.Check:
                    return new List<ActionTypes> { ActionTypes.Bet };
                case ActionTypes.Call:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Raise };
                case ActionTypes.Fold:
                    return new List<ActionTypes> { ActionTypes.Call, ActionTypes.Raise };
                case ActionTypes.Raise:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Call };
                // Values outside the five listed throw here, while IsAnalogueTo only throws for an
                // unlisted first argument.
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAnalogueTo([NotNull] this ActionTypes action, [NotNull] ActionTypes action1)
        {
            // True only when both actions are in the same group: Raise with Call gives true, and
            // Bet with Call gives false. An unlisted second argument gives false, but an unlisted
            // first argument matches no case, leaves the switch and throws.
            switch (action)
            {
                case ActionTypes.Fold:
                case ActionTypes.Call:
                case ActionTypes.Raise:
                    if (action1 == ActionTypes.Fold || action1 == ActionTypes.Call)
                        return true;

                    return action1 == ActionTypes.Raise;
                case ActionTypes.Bet:
                case ActionTypes.Check:
                    if (action1 == ActionTypes.Bet)
                        return true;

                    return action1 == ActionTypes.Check;
            }
            throw new ArgumentException("wrong action");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLongAbbrWithS([NotNull] this ActionTypes type)
        {
            // Builds the capitalised plural, for example Raise gives "Raise" + "s" = "Raises",
            // which the string overload of ToActionType parses back. Any value that ToLongAbbr
            // rejects throws from inside that call.
            return type.ToLongAbbr() + "s";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static string ToLongAbbr([NotNull] this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return "Fold";
                case ActionTypes.Check:
                    return "Check";
                case ActionTypes.Bet:
                    return "Bet";
                case ActionTypes.Raise:
                    return "Raise";
                case ActionTypes.Call:
                    return "Call";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static string ToLongAbbrLowCaseS([NotNull] this ActionTypes type)
        {
            // Each lower-case plural form here is also accepted by the string overload of
            // ToActionType.
            switch (type)
            {
                case ActionTypes.Fold:
                    return "folds";
                case ActionTypes.Check:
                    return "checks";
                case ActionTypes.Bet:
                    return "bets";
                case ActionTypes.Raise:
                    return "raises";
                case ActionTypes.Call:
                    return "calls";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static string ToLongAbbrLowCase([NotNull] this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return "fold";
                case ActionTypes.Check:
                    return "check";
                case ActionTypes.Bet:
                    return "bet";
                case ActionTypes.Raise:
                    return "raise";
                case ActionTypes.Call:
                    return "call";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static string ToShortAbr([NotNull] this ActionTypes type)
        {
            // One-letter codes. Check uses "X" so it does not clash with Call's "C".
            switch (type)
            {
                case ActionTypes.Fold:
                    return "F";
                case ActionTypes.Check:
                    return "X";
                case ActionTypes.Bet:
                    return "B";
                case ActionTypes.Raise:
                    return "R";
                case ActionTypes.Call:
                    return "C";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static string ToShorActionAbbr([NotNull] this string actionStr)
        {
            // Accepts only the capitalised singular names that ToLongAbbr produces, so
            // x.ToLongAbbr().ToShorActionAbbr() equals x.ToShortAbr(). Plurals, lower case or
            // anything else throw, with the input as the message.
            switch (actionStr)
            {
                case "Fold": return "F";
                case "Check": return "X";
                case "Bet": return "B";
                case "Raise": return "R";
                case "Call": return "C";
                default: throw new ArgumentException(actionStr);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [CanBeNull]
        public static ActionTypes? ToActionType([NotNull] this string actionStr)
        {
            // Unlike the other converters, an unknown string returns null instead of throwing.
            // Matching is exact: capitalised or lower-case, singular or plural, with no trimming
            // of spaces.
            switch (actionStr)
            {
                case "Fold":
                case "Folds":
                case "folds":
                case "fold":
                // Only fold and check also match a trailing carriage return. Call, bet or raise
                // followed by "\r" reach the default case and return null.
                case "fold\r":
                case "folds\r":
                case "Fold\r":
                case "Folds\r":
                    return ActionTypes.Fold;
                case "Call":
                case "Calls":
                case "calls":
                case "call":
                    return ActionTypes.Call;
                case "Check":
                case "Checks":
                case "checks":
                case "check":
                case "check\r":
                case "checks\r":
                case "Check\r":
                case "Checks\r":
                    return ActionTypes.Check;
                case "Bet":
                case "Bets":
                case "bets":
                case "bet":
                    return ActionTypes.Bet;
                case "Raise":
                case "Raises":
                case "raises":
                case "raise":
                    return ActionTypes.Raise;
                default:
                    return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ActionTypes ToActionTypes(this JalriVo.ActionType type)
        {
            // Converts from JalriVo.ActionType. Any other value throws NotImplementedException,
            // not the ArgumentException that the text converters throw.
            switch (type)
            {
                case JalriVo.ActionType.Fold:
                    return ActionTypes.Fold;
                case JalriVo.ActionType.Call:
                    return ActionTypes.Call;
                case JalriVo.ActionType.Bet:
                    return ActionTypes.Bet;
                case JalriVo.ActionType.Check:
                    return ActionTypes.Check;
                case JalriVo.ActionType.Raise:
                    return ActionTypes.Raise;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Has the same name as the string parser but a different receiver type, so an ActionTypes
        /// receiver selects this overload. It returns the JalriVo enum and is the inverse of
        /// ToActionTypes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JalriVo.ActionType ToActionType([NotNull] this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return JalriVo.ActionType.Fold;
                case ActionTypes.Call:
                    return JalriVo.ActionType.Call;
                case ActionTypes.Bet:
                    return JalriVo.ActionType.Bet;
                case ActionTypes.Check:
                    return JalriVo.ActionType.Check;
                case ActionTypes.Raise:
                    return JalriVo.ActionType.Raise;
                default:
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRaiseGroup(this ActionTypes type)
        {
            // Tests for the same group as IsAnalogueTo's first case, so this is true exactly when
            // the action is analogous to Raise. Bet, Check or any unlisted value give false
            // without throwing.
            return type == ActionTypes.Fold || type == ActionTypes.Raise || type == ActionTypes.Call;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFoldOrCheck(this ActionTypes type)
        {
            // Combines one action from each group. Any other value returns false instead of
            // throwing.
            return type == ActionTypes.Fold || type == ActionTypes.Check;
        }
    }
}
