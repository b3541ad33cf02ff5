/*
 * Runs PMLiveActionsPostProcessor over small two-seat hands and checks its results. Raise-to
 * amounts become increments, the first raise of a street becomes a bet, and all-ins are marked. An
 * uncalled bet is returned and taken off the pot won, shown cards are copied to the seats, and a
 * straddle is dropped or taken off the stack. Hands without a start, calls without an amount and
 * actions without a type are refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;

namespace CalsaLia.Tests.PokerMasterCore
{
    public class PostProcessorTests
    {
        /// <summary>
        /// Seats 1 (dealer, small blind) and 2 (big blind), blinds 1/2, stacks 50 and 100.
        /// </summary>
        private static LiveHandActions Hand(params ILiveAction[] actions)
        {
            var start = new StartHandLive
            {
                RoomId = 49,
                GameNumber = 3,
                TableSize = 6,
                SBAmount = 1,
                BBAmount = 2,
                Seats = new List<PlayerSeatInfoLive>
                {
                    new PlayerSeatInfoLive { SeatNmb = 1, Nickname = "A", Stacksize = 50, IsDealer = true, PostedSmallBlind = true },
                    new PlayerSeatInfoLive { SeatNmb = 2, Nickname = "B", Stacksize = 100, PostedBigBlind = true }
                }
            };
            // The start action always comes first, followed by the given actions in order.
            return new LiveHandActions().Add(new ILiveAction[] { start }.Concat(actions));
        }

        private static ActionLive Act(int seatNmb, ActionType type, double? amount)
        {
            return new ActionLive { SeatNmb = seatNmb, Type = type, Amount = amount };
        }

        [Fact]
        public void AmountsBecomeIncrementsAndTheFirstRaiseOfAStreetABet()
        {
            // Seat 1 raises to 6, and seat 2 calls with 4 more on top of its posted 2. On the flop
            // seat 2 bets 10, seat 1 raises to 44 with its whole remaining 44, and seat 2 adds 34.
            var hand = new PMLiveActionsPostProcessor().Process(Hand(
                Act(1, ActionType.Raise, 6), Act(2, ActionType.Call, 6),
                new DealLive { Street = Street.Flop, Board = "As7d2c" },
                Act(2, ActionType.Raise, 10), Act(1, ActionType.Raise, 44), Act(2, ActionType.Call, 44)));

            var actions = hand.Actions.OfType<ActionLive>().ToList();
            Assert.Equal(new[] { ActionType.Raise, ActionType.Call, ActionType.Bet, ActionType.Raise, ActionType.Call }, actions.Select(x => x.Type.Value).ToArray());
            Assert.Equal(new double?[] { 6, 4, 10, 44, 34 }, actions.Select(x => x.Amount));
            // 5 is the raise to 6 less the 1 that seat 1 had already posted, and 44 is taken with
            // nothing yet in on the flop.
            Assert.Equal(5, actions[0].RaiseAmountDifference);
            Assert.Equal(44, actions[3].RaiseAmountDifference);
            // Seat 1 puts in 6 + 44 = 50, which is its whole stack, so only that raise is all-in.
            Assert.Equal(new[] { false, false, false, true, false }, actions.Select(x => x.IsAllin.Value));
        }

        [Fact]
        public void AnUncalledBetIsReturnedAndShownCardsReachTheSeats()
        {
            var summary = new SummaryLive();
            // The summary starts with seat 2 winning 14, which includes its own uncalled flop bet
            // of 10.
            summary.AddPotWon(2, 14);
            summary.AddPocketCards(2, "KcKd");

            var hand = new PMLiveActionsPostProcessor().Process(Hand(
                Act(1, ActionType.Call, 2), Act(2, ActionType.Check, 0),
                new DealLive { Street = Street.Flop, Board = "As7d2c" },
                Act(2, ActionType.Raise, 10), Act(1, ActionType.Fold, 0),
                summary, new ShowedCardsLive { SeatNmb = 1, PoketCards = "QhJh" }, new HandEndLive()));

            var winner = summary.GetPlayerInfo(2);
            // Seat 1 folds to the bet, so the whole 10 goes back and the pot won drops from 14 to
            // 4.
            Assert.Equal(10, winner.ReturnedBet);
            Assert.Equal(4, winner.PotWon);
            Assert.Null(((ActionLive)hand.Actions[4]).Amount);
            // Seat 2's cards come from the summary and seat 1's from ShowedCardsLive; both end up
            // on the seats.
            Assert.Equal("KcKd", hand.StartHandLive.GetPlayer(2).PocketCards);
            Assert.Equal("QhJh", hand.StartHandLive.GetPlayer(1).PocketCards);
        }

        [Fact]
        public void AStraddleNobodyPostedIsDropped()
        {
            var hand = Hand();
            // The straddle amount is set, but no seat has PostedStraddle, so processing clears it.
            hand.StartHandLive.Straddle = 4;

            new PMLiveActionsPostProcessor().Process(hand);

            Assert.False(hand.StartHandLive.HasStraddle);
        }

        [Fact]
        public void AStraddleIsTakenOffTheStackSoCallingAllOfItIsAllIn()
        {
            var hand = Hand(Act(1, ActionType.Raise, 10), Act(2, ActionType.Fold, 0), Act(3, ActionType.Call, 10));
            hand.StartHandLive.Straddle = 4;
            // Seat 3 posts a straddle of 4 from a stack of 10, which leaves 6 behind.
            hand.StartHandLive.Seats.Add(new PlayerSeatInfoLive { SeatNmb = 3, Nickname = "C", Stacksize = 10, PostedStraddle = true });

            new PMLiveActionsPostProcessor().Process(hand);

            var call = hand.Actions.OfType<ActionLive>().Last();
            // The call to 10 becomes 10 − 4 = 6, which is everything seat 3 has left, so it is
            // marked all-in.
            Assert.Equal(6, call.Amount);
            Assert.True(call.IsAllin);
        }

        [Fact]
        public void AHandWithoutAStartOrACallWithoutAmountIsRefused()
        {
            var processor = new PMLiveActionsPostProcessor();

            // An empty LiveHandActions has no StartHandLive, so processing throws.
            Assert.Throws<InvalidOperationException>(() => processor.Process(new LiveHandActions()));
            Assert.Throws<InvalidOperationException>(() => processor.Process(Hand(Act(1, ActionType.Call, null))));
            // The second action has no Type, and this case is expected to throw
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => processor.Process(Hand(Act(1, ActionType.Call, 2), new ActionLive { SeatNmb = 2, Amount = 2 })));
        }
    }
}
