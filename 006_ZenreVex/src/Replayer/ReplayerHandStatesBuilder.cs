using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Cuts a hand into the states the replayer steps through: the start, one state per action,
    /// one per board dealt, and the end (with both boards when the hand was run twice).
    /// </summary>
    public static class ReplayerHandStatesBuilder
    {
        public static List<ReplayerHandState> GetHandStates(Hand hand)
        {
            var states = new List<ReplayerHandState>();
            var bets = hand.Players.ToDictionary(p => p.Nickname, p => 0.0);
            var street = Streets.Preflop;
            double initialPot = 0;
            var folded = new HashSet<string>();

            states.Add(GetState(hand, states.Count, street, bets, initialPot, null, folded));
            states[0].IsFirstState = true;

            foreach (var action in hand.GetAllActions())
            {
                if (action.Street != street)
                {
                    // The bets of the street just played go into the pot before the new cards.
                    initialPot += bets.Values.Sum();
                    foreach (var nickname in bets.Keys.ToList())
                    {
                        bets[nickname] = 0;
                    }

                    street = action.Street;
                    // The board comes after the last action, which stays the state's last action.
                    var dealing = GetState(hand, states.Count, street, bets, initialPot, states.Last().LastActionInHand, folded);
                    dealing.IsBoardDealingState = true;
                    states.Add(dealing);
                }

                if (bets.ContainsKey(action.Nickname))
                {
                    // A raise is to an amount; other actions add their amount, as in Hand's own
                    // AmountInvestedByAction.
                    bets[action.Nickname] = action.Type == ActionTypes.Raise ? action.Amount : bets[action.Nickname] + action.Amount;
                }

                if (action.Type == ActionTypes.Fold)
                    folded.Add(action.Nickname);

                states.Add(GetState(hand, states.Count, street, bets, initialPot, action, folded));
            }

            // At the end every bet has gone into the pot.
            initialPot += bets.Values.Sum();
            foreach (var nickname in bets.Keys.ToList())
            {
                bets[nickname] = 0;
            }

            var final = GetState(hand, states.Count, street, bets, initialPot, states.Last().LastActionInHand, folded, true);
            final.IsFinalState = true;
            if (hand.RunItTwiceBoard != null)
            {
                // A hand run twice ends on both of its boards.
                final.RunItTwiceBoardState = new ReplayerRunItTwiceBoardState
                {
                    FirstRunCards = hand.RunItTwiceBoard.RunnedCards1.GetCards(),
                    SecondRunCards = hand.RunItTwiceBoard.RunnedCards2.GetCards()
                };
            }

            states.Add(final);

            return states;
        }

        private static ReplayerHandState GetState(Hand hand, int index, Streets street, Dictionary<string, double> bets, double initialPot, ActionInHand lastAction, HashSet<string> folded, bool isShowdown = false)
        {
            double pot = initialPot + bets.Values.Sum();
            return new ReplayerHandState
            {
                StateIndex = index,
                Street = street,
                Seats = bets.Select(b => new ReplayerSeatState
                {
                    Nickname = b.Key, BetAmount = b.Value, BetAmountInBB = b.Value / hand.BBAmount, LastAction = lastAction?.Nickname == b.Key ? lastAction : null,
                    IsFolded = folded.Contains(b.Key), HiddenCards = GetCards(hand, b.Key, isShowdown, false), VisibleCards = GetCards(hand, b.Key, isShowdown, true)
                }).ToList(),
                BoardCards = hand.GetCardsOnBoard(street),
                Pot = pot,
                PotInBB = pot / hand.BBAmount,
                InitialPot = initialPot,
                InitialPotInBB = initialPot / hand.BBAmount,
                LastActionInHand = lastAction
            };
        }

        /// <summary>
        /// A player's cards face up (faceUp) or face down. They are face up when known and shown: the hero's by
        /// ConfigReplayer.ShowHerosCards, an opponent's by ShowOpponentsCards, and at the end those of everyone who
        /// went to showdown; else face down, unknown ones as many as a player is dealt.
        /// </summary>
        private static List<ReplayerCardViewModel> GetCards(Hand hand, string nickname, bool isShowdown, bool faceUp)
        {
            PlayerInHand player = hand.FindPlayer(nickname);
            bool shown = player.IsCardsKnown && (isShowdown && player.WentToSd || (player.IsHero ? ConfigReplayer.I.ShowHerosCards : ConfigReplayer.I.ShowOpponentsCards));
            return shown != faceUp ? new List<ReplayerCardViewModel>() :
                (player.ListCards ?? new Card[hand.IsOmaha ? 4 : 2].ToList()).Select(c => new ReplayerCardViewModel { Card = c, IsHidden = !shown }).ToList();
        }
    }
}
