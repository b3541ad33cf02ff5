/*
 * Tests LiveHandActions, which takes a stream of live actions, keeps the start-of-hand record
 * apart from the others and exposes the rest by street. PlayedHand builds a whole hand from the
 * fixtures: a preflop raise, fold and call, three dealt streets with their actions, and an end
 * marker. The other tests cover what Add refuses, what Verify demands of each street and action,
 * that Clone copies deeply, and the list factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;
using static CalsaLia.Tests.JalriVo.LiveHandFixtures;

namespace CalsaLia.Tests.JalriVo
{
    public class LiveHandActionsTests
    {
        private static LiveHandActions PlayedHand()
        {
            return new LiveHandActions().Add(new ILiveAction[]
            {
                StartHand(),
                Act(5, ActionType.Raise, 6),
                Act(1, ActionType.Fold),
                Act(4, ActionType.Call, 4),
                new DealLive { Street = Street.Flop, Board = "As7d2c" },
                Act(4, ActionType.Check),
                Act(5, ActionType.Bet, 8),
                Act(4, ActionType.Call, 8),
                new DealLive { Street = Street.Turn, Board = "As7d2cKh" },
                Act(4, ActionType.Check),
                Act(5, ActionType.Check),
                new DealLive { Street = Street.River, Board = "As7d2cKh3s" },
                Act(4, ActionType.Bet, 20),
                Act(5, ActionType.Fold),
                new HandEndLive()
            });
        }

        [Fact]
        public void ActionsOfAHandAreSortedIntoStreets()
        {
            var hand = PlayedHand();

            Assert.Equal(1001, hand.GameNumber);
            // Fifteen items were added, but the start is held in StartHandLive rather than in
            // Actions, which leaves 14 with the deals and the end marker included.
            Assert.Equal(14, hand.Actions.Count);
            Assert.Equal(new[] { 5, 1, 4 }, hand.StreetActions(Street.Preflop).Select(x => x.SeatNmb));
            // Type is nullable, hence .Value when comparing with plain ActionType values.
            Assert.Equal(new[] { ActionType.Check, ActionType.Bet, ActionType.Call }, hand.FlopActions.Select(x => x.Type.Value).ToArray());
            Assert.Equal(2, hand.TurnActions.Count());
            // The river fold was built without an amount, so its Amount stays null.
            Assert.Equal(new double?[] { 20, null }, hand.RiverActions.Select(x => x.Amount));
            Assert.True(hand.IsEnded);
            hand.Verify();
        }

        [Fact]
        public void AddKeepsTheLatestStartAndRefusesActionsBeforeAnyStart()
        {
            var hand = new LiveHandActions();
            // Before any start every action is refused, and the message names the rejected type.
            var ex = Assert.Throws<InvalidOperationException>(() => hand.Add(new ILiveAction[] { Act(5, ActionType.Fold) }));
            Assert.Contains("ActionLive", ex.Message);
            Assert.False(hand.IsStarted);
            // A null item is refused in the same way.
            Assert.Throws<InvalidOperationException>(() => hand.Add(new ILiveAction[] { null }));

            var second = StartHand();
            second.GameNumber = 1002;
            // When a batch holds two starts, the later one wins: GameNumber becomes 1002 and
            // Actions holds exactly one entry. With no end marker the hand is not ended.
            hand.Add(new ILiveAction[] { StartHand(), Act(5, ActionType.Fold), second });

            Assert.Equal(1002, hand.GameNumber);
            Assert.Single(hand.Actions);
            Assert.False(hand.IsEnded);
        }

        [Fact]
        public void VerifyNeedsActionsOnEveryStreetBeforeTheLastOne()
        {
            // The flop is dealt and then the turn with no flop action between them; Verify throws
            // because a street before the last one is empty.
            var noFlopActions = new LiveHandActions().Add(new ILiveAction[]
            {
                StartHand(),
                new DealLive { Street = Street.Flop, Board = "As7d2c" },
                new DealLive { Street = Street.Turn, Board = "As7d2cKh" },
                Act(4, ActionType.Check)
            });
            Assert.Throws<InvalidOperationException>(() => noFlopActions.Verify());

            // Here the turn is empty between the flop and the river, and the message names that
            // street.
            var noTurnActions = new LiveHandActions().Add(new ILiveAction[]
            {
                StartHand(),
                new DealLive { Street = Street.Flop, Board = "As7d2c" },
                Act(4, ActionType.Check),
                new DealLive { Street = Street.Turn, Board = "As7d2cKh" },
                new DealLive { Street = Street.River, Board = "As7d2cKh3s" },
                Act(4, ActionType.Check)
            });
            var ex = Assert.Throws<InvalidOperationException>(() => noTurnActions.Verify());
            Assert.StartsWith("Turn actions are empty", ex.Message);
        }

        [Fact]
        public void VerifyChecksTheStartAndEveryVerifiableAction()
        {
            // A flop board of only two cards fails Verify.
            var badBoard = new LiveHandActions().Add(new ILiveAction[]
            {
                StartHand(), new DealLive { Street = Street.Flop, Board = "As7d" }
            });
            Assert.Throws<InvalidOperationException>(() => badBoard.Verify());

            // A raise built directly, without RaiseAmountDifference, fails Verify, unlike Act,
            // which fills that field in for raises.
            var raiseWithoutDifference = new LiveHandActions().Add(new ILiveAction[]
            {
                StartHand(), new ActionLive { SeatNmb = 5, Type = ActionType.Raise, Amount = 6, IsAllin = false }
            });
            Assert.Throws<InvalidOperationException>(() => raiseWithoutDifference.Verify());

            // Changing the fixture's small blind from 1 to 2 makes the start fail its own check.
            // VerifyOrCatch reports this as false instead of throwing, and a hand built on that
            // start fails Verify.
            var start = StartHand();
            start.SBAmount = 2;
            Assert.False(start.VerifyOrCatch());
            var noStart = new LiveHandActions().Add(new ILiveAction[] { start });
            Assert.Throws<InvalidOperationException>(() => noStart.Verify());
        }

        [Fact]
        public void CloneIsIndependentOfTheOriginal()
        {
            var hand = PlayedHand();
            // The clone's action list, a seat's nickname and an action's amount are all changed,
            // and none of it may show in the original, so the list, the seats and each action must
            // be copied.
            var clone = hand.Clone();

            clone.Actions.Add(new HandEndLive());
            clone.StartHandLive.Seats[0].Nickname = "Zed";
            ((ActionLive)clone.Actions[0]).Amount = 99;

            Assert.Equal(14, hand.Actions.Count);
            Assert.Equal("Ann", hand.StartHandLive.Seats[0].Nickname);
            Assert.Equal(6, ((ActionLive)hand.Actions[0]).Amount);
        }

        [Fact]
        public void ACloneOfAHandWithARaiseStillVerifies()
        {
            // The raise's amount difference must survive cloning, or Verify would reject the
            // cloned raise as in the test above.
            PlayedHand().Clone().Verify();
        }

        [Fact]
        public void FromLiveActionsListTakesTheFirstItemAsTheStart()
        {
            // The first item becomes the start, and a list that opens with an action fails that
            // cast with InvalidCastException.
            var hand = LiveHandActions.FromLiveActionsList(new List<ILiveAction> { StartHand(), Act(5, ActionType.Fold) });

            Assert.Equal(1001, hand.GameNumber);
            Assert.Single(hand.Actions);
            Assert.Throws<InvalidCastException>(() => LiveHandActions.FromLiveActionsList(new List<ILiveAction> { Act(5, ActionType.Fold) }));
        }
    }
}
