/*
 * Decides whether a hand action matches a bet-sizing option. ActionHitCase tests the sizing the
 * action actually used, while ActionHitOpp tests whether the action's type was available at some
 * size the option covers. Both compare the action's street, type, amount and effective stack with
 * the option, converting amounts and stacks into the option's unit (pot fraction, big blinds, M or
 * multiple of the previous action) through the private helpers. For call and fold options both
 * methods measure the previous non-fold action instead, because a call or fold is sized by the bet
 * it answers.
 */
using System;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    ///     Класс для вспомогательных функций по BetSizing
    /// </summary>
    public static class BetSizingHelper
    {
        /// <summary>
        ///     Проверка на хитовость действия по опции бетсайзинга
        /// </summary>
        /// <param name="actionInHand">действие для проверки</param>
        /// <param name="bsOption">опция бетсайзинга</param>
        /// <param name="playerInHand">cозначныое положение игрока</param>
        public static bool ActionHitCase(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand)
        {
            // A call or fold has no sizing of its own, so the amount, stack and all-in tests are
            // made on the action being answered; with no such action the option can't match.
            if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.Fold)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;

                // The type must equal the option's exactly; the amount gets a tolerance of 0.001
                // and the stack ratio 0.00001 when tested against the option ranges.
                if (actionInHand.Type == bsOption.ActionType &&
                    actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                    bsOption.AmountRange.Contains(GetAmountToCheck(actionInHand.PreviousNonFoldAction, bsOption), 0.001) &&
                    bsOption.StacksizeToXRange.Contains(GetStacksizeToCheck(actionInHand.PreviousNonFoldAction, bsOption), 0.00001))
                {
                    // IsAllin demands that the answered action was almost all-in, NotAllin that it
                    // was not; with neither flag set this test passes.
                    if ((bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true) &&
                        (bsOption.NotAllin ? !actionInHand.PreviousNonFoldAction.IsAlmostAllin : true))
                    {
                        return true;
                    }
                }

                return false;
            }

            // Other types are matched on the action's own amount and stack, both with tolerance
            // 0.001, and the all-in flags then apply to the action itself.
            if (actionInHand.Type == bsOption.ActionType &&
                actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                bsOption.AmountRange.Contains(GetAmountToCheck(actionInHand, bsOption), 0.001) &&
                bsOption.StacksizeToXRange.Contains(GetStacksizeToCheck(actionInHand, bsOption), 0.001))
            {
                if ((bsOption.IsAllin ? actionInHand.IsAlmostAllin : true) &&
                    (bsOption.NotAllin ? !actionInHand.IsAlmostAllin : true))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ActionHitOpp(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand,
            Hand hand)
        {
            if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.Fold)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;

                // Unlike ActionHitCase, the type is compared with IsAnalogueTo instead of
                // equality; the rest of this call/fold test repeats the one there.
                if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) &&
                    actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                    bsOption.AmountRange.Contains(GetAmountToCheck(actionInHand.PreviousNonFoldAction, bsOption), 0.001) &&
                    bsOption.StacksizeToXRange.Contains(GetStacksizeToCheck(actionInHand.PreviousNonFoldAction, bsOption), 0.00001))
                {
                    if ((bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true) &&
                        (bsOption.NotAllin ? !actionInHand.PreviousNonFoldAction.IsAlmostAllin : true))
                    {
                        return true;
                    }
                }

                return false;
            }

            // Instead of the amount actually used, the range of amounts the action could have
            // taken, converted to the option's unit, only has to overlap the option's range; for
            // example a possible bet of 20 to 60 with a big blind of 10 becomes 2 to 6 and meets
            // an option of 5 to 8 BB.
            if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) &&
                actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                GetPossibleAmountRange(actionInHand, bsOption, hand).Intersect(bsOption.AmountRange, 0.001) &&
                bsOption.StacksizeToXRange.Contains(GetStacksizeToCheck(actionInHand, bsOption), 0.001))
            {
                // A raise option also needs a raise to have been possible at this action.
                if (bsOption.ActionType == ActionTypes.Raise)
                {
                    return actionInHand.IsRaisePossible;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        ///     Получение стэка, которым будем проверять границы бетсайзинга
        /// </summary>
        /// <param name="a">действие</param>
        /// <param name="c">бетсайзинг опшн</param>
        private static double GetStacksizeToCheck(ActionInHand a, BetSizingOption c)
        {
            // The unit flags are read in the order pot, BB, M, previous action, and the first one
            // set decides; with none set the method throws. Against the pot the effective stack is
            // divided by the pot before the action, so a stack of 300 into a pot of 100 gives 3.
            if (c.ToPot)
            {
                return a.EffStacksize/a.EffPotBeforeAction;
            }
            else if (c.InBB)
            {
                return a.EffStacksizeInBB;
            }
            else if (c.InM)
            {
                return a.EffStacksizeInM;
            }
            else if (c.ToPrevAction)
            {
                return a.EffStacksizeToPrevAction;
            }

            throw new ArgumentException("wrong stacksize type");
        }

        /// <summary>
        ///     Получение размера в каком размере сравнивать
        /// </summary>
        /// <param name="a">действие</param>
        /// <param name="c">бетсайзинг опшн</param>
        /// <returns></returns>
        private static double GetAmountToCheck(ActionInHand a, BetSizingOption c)
        {
            // Uses the same flag order as GetStacksizeToCheck, so for one option the amount and
            // the stack are read in the same unit.
            if (c.ToPot)
            {
                return a.AmountToPot;
            }
            else if (c.InBB)
            {
                return a.AmountEffInBB;
            }
            else if (c.InM)
            {
                return a.AmountEffInM;
            }
            else if (c.ToPrevAction)
            {
                return a.AmountToPrevAction;
            }

            throw new ArgumentException("wrong amount type");
        }

        /// <summary>
        ///     Получение возможного диапазона суммы
        /// </summary>
        /// <param name="actionInHand"></param>
        /// <param name="bs"></param>
        /// <param name="hand"></param>
        /// <returns></returns>
        public static Range GetPossibleAmountRange(ActionInHand actionInHand, BetSizingOption bs, Hand hand)
        {
            Range possibleAmountRange;

            // Call and fold both reduce to the single amount needed to call, and any other type
            // throws; bet and raise ranges are copied with Clone before being divided.
            if (bs.ActionType == ActionTypes.Bet)
            {
                possibleAmountRange = actionInHand.PossibleBetAmountRange.Clone();
            }
            else if (bs.ActionType == ActionTypes.Raise)
            {
                possibleAmountRange = actionInHand.PossibleRaiseAmountRange.Clone();
            }
            else if (bs.ActionType == ActionTypes.Call)
            {
                possibleAmountRange = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            }
            else if (bs.ActionType == ActionTypes.Fold)
            {
                possibleAmountRange = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            }
            else
            {
                throw new InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");
            }


            // Here the flags are tested in the order BB, M, pot, previous action, unlike the two
            // private helpers; this matters only when an option sets more than one flag.
            if (bs.InBB)
            {
                return possibleAmountRange.Divide(hand.BBAmount);
            }
            else if (bs.InM)
            {
                return possibleAmountRange.Divide(hand.M);
            }
            else if (bs.ToPot)
            {
                return possibleAmountRange.Divide(actionInHand.EffPotBeforeAction);
            }
            else if (bs.ToPrevAction)
            {
                // Dividing by the previous action needs one with a positive amount; otherwise a
                // default-constructed Range is returned.
                if (actionInHand.PreviousNonFoldAction != null && actionInHand.PreviousNonFoldAction.Amount > 0)
                {
                    return possibleAmountRange.Divide(actionInHand.PreviousNonFoldAction.Amount);
                }
                else
                {
                    return new Range();
                }
            }

            throw new ArgumentException("wrong amount type");
        }
    }
}
