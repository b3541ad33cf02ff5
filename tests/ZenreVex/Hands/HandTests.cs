/*
 * Checks how a hand is cut at an action. Each test builds a two-street hand: a preflop raise and
 * call, then a flop bet and fold. The test then checks which actions and streets remain.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hands
{
    public class HandTests
    {
        private static ActionInHand Action(string nickname, ActionTypes type, Streets street)
            => new ActionInHand { Nickname = nickname, Type = type, Street = street };

        private static Hand TwoStreets()
        {
            return new Hand
            {
                StreetDatas = new List<StreetData>
                {
                    new StreetData { Street = Streets.Preflop, Actions = { Action("a", ActionTypes.Raise, Streets.Preflop), Action("b", ActionTypes.Call, Streets.Preflop) } },
                    new StreetData { Street = Streets.Flop, Actions = { Action("a", ActionTypes.Bet, Streets.Flop), Action("b", ActionTypes.Fold, Streets.Flop) } },
                }
            };
        }

        // Cutting a hand at an action drops the later actions of its street and every later street;
        // the "including" form drops the action too.
        [Fact]
        public void RemovingActionsCutsTheHandAtTheAction()
        {
            Hand hand = TwoStreets();
            // The cut keeps a's first preflop action and drops the call and the whole flop street.
            hand.RemoveActionsAfter(Streets.Preflop, 0, "a");
            Assert.Equal(new[] { "a" }, hand.GetAllActions().Select(x => x.Nickname));
            Assert.Single(hand.StreetDatas);

            hand = TwoStreets();
            // Cutting at the first flop action keeps both preflop actions.
            hand.RemoveActionUntilIncluding(hand.GetActionsOnStreet(Streets.Flop)[0]);
            Assert.True(new[] { ActionTypes.Raise, ActionTypes.Call }.SequenceEqual(hand.GetAllActions().Select(x => x.Type)));
            // The flop street stays in the list, emptied, so two streets remain where the other
            // form left one.
            Assert.Equal(2, hand.StreetDatas.Count);
        }
    }
}
