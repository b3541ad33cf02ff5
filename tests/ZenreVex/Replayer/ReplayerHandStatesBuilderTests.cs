/*
 * Builds a small two-player hand with a preflop raise and a flop bet, turns it into replayer
 * states with ReplayerHandStatesBuilder.GetHandStates, and checks state order, per-seat bets, pot
 * and board at chosen indices. Other tests change that hand to run it twice or to reach a
 * showdown. They also flip the ConfigReplayer card switches, which are shared settings, and
 * restore them afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace CalsaLia.Tests.ZenreVex.Replayer
{
    public class ReplayerHandStatesBuilderTests
    {
        /// <summary>
        /// Each action carries its own Street as well as sitting inside the StreetData for that
        /// street.
        /// </summary>
        private static ActionInHand Action(string nickname, ActionTypes type, double amount, Streets street)
            => new ActionInHand { Nickname = nickname, Type = type, Amount = amount, Street = street };

        // Blinds 0.5/1: a raises to 3, b calls 2; on the flop a bets 4 and b folds.
        internal static Hand RaisedPotWithFlop()
        {
            // BBAmount 1 makes every amount in big blinds equal the plain amount.
            return new Hand
            {
                BBAmount = 1,
                LastStreet = Streets.Flop,
                Players = new List<PlayerInHand> { new PlayerInHand { Nickname = "a" }, new PlayerInHand { Nickname = "b" } },
                StreetDatas = new List<StreetData>
                {
                    new StreetData
                    {
                        // Actions = { ... } has no new, so the actions are added to the list the
                        // StreetData already holds.
                        Street = Streets.Preflop,
                        Actions =
                        {
                            Action("a", ActionTypes.Post, 0.5, Streets.Preflop), Action("b", ActionTypes.Post, 1, Streets.Preflop),
                            Action("a", ActionTypes.Raise, 3, Streets.Preflop), Action("b", ActionTypes.Call, 2, Streets.Preflop)
                        }
                    },
                    new StreetData
                    {
                        Street = Streets.Flop,
                        StreetBoardCards = new List<Card> { Card.TryParse("Ah"), Card.TryParse("Kd"), Card.TryParse("2c") },
                        Actions = { Action("a", ActionTypes.Bet, 4, Streets.Flop), Action("b", ActionTypes.Fold, 0, Streets.Flop) }
                    }
                }
            };
        }

        // The replayer steps through start, each action, the flop being dealt and the end; a raise
        // is to its amount, the bets of a street go into the pot before the next street's cards.
        [Fact]
        public void StatesFollowBetsPotAndBoard()
        {
            List<ReplayerHandState> states = ReplayerHandStatesBuilder.GetHandStates(RaisedPotWithFlop());

            // Nine states: start, two posts, raise, call, flop dealing, bet, fold and the final
            // state.
            Assert.Equal(9, states.Count);
            Assert.Equal(Enumerable.Range(0, 9), states.Select(s => s.StateIndex));
            Assert.True(states[0].IsFirstState);
            Assert.Equal(0, states[0].Pot);

            ReplayerHandState afterRaise = states[3];
            // The raise of 3 replaces a's 0.5 post rather than adding to it, so the pot is 3 plus
            // b's 1 = 4, still counting the open bets.
            Assert.Equal(3, afterRaise.GetSeatState("a").BetAmount);
            Assert.Equal(4, afterRaise.Pot);
            Assert.Equal(0, afterRaise.InitialPot);

            ReplayerHandState flopDealt = states[5];
            Assert.True(flopDealt.IsBoardDealingState);
            Assert.Equal(Streets.Flop, flopDealt.Street);
            Assert.Equal(3, flopDealt.BoardCards.Count);
            // Dealing moves the street's bets, 3 + 3 = 6, into InitialPot and clears every seat's
            // bet.
            Assert.Equal(6, flopDealt.InitialPot);
            Assert.Equal(0, flopDealt.GetSeatState("b").BetAmount);
            // A dealing state performs no action, so it keeps the call before it as its last
            // action.
            Assert.Same(states[4].LastActionInHand, flopDealt.LastActionInHand);

            Assert.Equal(4, states[6].GetSeatState("a").BetAmountInBB);
            // The flop bet of 4 on top of the 6 already in gives 10; with a big blind of 1, 4 in
            // BB is also 4.
            Assert.Equal(10, states[6].Pot);

            ReplayerHandState end = states.Last();
            Assert.True(end.IsFinalState);
            Assert.Equal(10, end.InitialPot);
            // The final state adds no action either, so its last action is b's fold.
            Assert.Same(states[7].LastActionInHand, end.LastActionInHand);
            Assert.False(end.IsRunningTwice);
        }

        // A hand run twice ends on both of its boards.
        [Fact]
        public void RunTwiceHandEndsOnBothBoards()
        {
            Hand hand = RaisedPotWithFlop();
            // Both run strings start with the same three flop cards and differ only in their last
            // two.
            hand.RunItTwiceBoard = new RunItTwiceBoard("AhKd2c7s9h", "AhKd2cTdJc", Streets.Flop);

            ReplayerHandState end = ReplayerHandStatesBuilder.GetHandStates(hand).Last();

            Assert.True(end.IsRunningTwice);
            // Index 4 is the fifth card, the river, of each run.
            Assert.Equal("9h", end.RunItTwiceBoardState.FirstRunCards[4].ToString());
            Assert.Equal("Jc", end.RunItTwiceBoardState.SecondRunCards[4].ToString());
        }

        // Hero's cards are face up by ShowHerosCards; an opponent's known cards are face down until
        // the showdown unless ShowOpponentsCards; a seat that folded shows none.
        [Fact]
        public void CardsShowBySwitchesAndAtShowdown()
        {
            Hand hand = RaisedPotWithFlop();
            hand.Players.Add(new PlayerInHand { Nickname = "c" });
            // c folds right after the blinds, which moves every later state on by one: the raise
            // becomes state 4 and the flop bet state 7.
            hand.StreetDatas[0].Actions.Insert(2, Action("c", ActionTypes.Fold, 0, Streets.Preflop));
            // b now calls the flop bet instead of folding, and WentToSd below marks b as reaching
            // the showdown.
            hand.StreetDatas[1].Actions[1] = Action("b", ActionTypes.Call, 4, Streets.Flop);
            hand.Players[0].IsHero = true;
            hand.Players[0].PocketCards = "AsAd".TryParsePocketCards();
            hand.Players[1].PocketCards = "KcKs".TryParsePocketCards();
            hand.Players[1].WentToSd = true;
            // ConfigReplayer.I is one shared instance, so both switches are saved here and put
            // back in finally for the tests that run after.
            ConfigReplayer config = ConfigReplayer.I;
            bool showHeros = config.ShowHerosCards, showOpponents = config.ShowOpponentsCards;
            try
            {
                config.ShowHerosCards = true;
                config.ShowOpponentsCards = false;
                List<ReplayerHandState> states = ReplayerHandStatesBuilder.GetHandStates(hand);
                Assert.Equal("As Ad", string.Join(" ", states[0].GetSeatState("a").VisibleCards.Select(x => x.Card)));
                Assert.Empty(states[0].GetSeatState("a").HiddenCards);
                // At state 7, after a's flop bet, b's known cards are still face down; only the
                // final state turns them up.
                Assert.Empty(states[7].GetSeatState("b").VisibleCards);
                Assert.All(states[7].GetSeatState("b").HiddenCards, x => Assert.True(x.IsHidden));
                Assert.Equal("Kc Ks", string.Join(" ", states.Last().GetSeatState("b").VisibleCards.Select(x => x.Card)));

                // The seat view model for c starts with two face-down cards although c was given
                // no pocket cards.
                var c = new ReplayerSeatViewModel(states[0].GetSeatState("c"), null, 3, null);
                Assert.Equal(2, c.HiddenCards.Count);
                Assert.True(c.IsCardsHidden);
                c.SetState(states[3].GetSeatState("c"));
                // Once c's fold state is applied, the seat shows neither face-down nor face-up
                // cards.
                Assert.False(c.IsCardsHidden || c.IsCardsVisible);

                config.ShowHerosCards = false;
                config.ShowOpponentsCards = true;
                states = ReplayerHandStatesBuilder.GetHandStates(hand);
                // With the switches swapped, hero's cards are face down from the start and b's are
                // face up from the start.
                Assert.Equal(2, states[0].GetSeatState("a").HiddenCards.Count);
                Assert.Equal(2, states[0].GetSeatState("b").VisibleCards.Count);
            }
            finally
            {
                config.ShowHerosCards = showHeros;
                config.ShowOpponentsCards = showOpponents;
            }
        }
    }
}
