/*
 * Lookup helpers on a parsed poker hand. They find players by seat, nickname, alias key or
 * position; read street data, board cards and actions; and derive table positions, bet-size ranges
 * and pot figures. Nearly all of them read the hand's Players list and its StreetDatas list.
 * GetStreetData indexes StreetDatas by position, with preflop at index 0.
 * GetPlayersActionsOnStreet and GetOrCreateStreetData instead match on each entry's Street value.
 * GetPosition works from each player's index in Players relative to the button's index, so the
 * order of that list decides every non-button position.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// FirstOrDefault returns the first player flagged as dealer, or null when no player
        /// carries the flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public PlayerInHand GetDealer() => Players.FirstOrDefault(p => p.IsDealer);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetSmallBlindPlayer() => Players.FirstOrDefault(p => p.Position == Positions.SB);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetBigBlindPlayer() => Players.FirstOrDefault(p => p.Position == Positions.BB);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetStraddlePlayer() => Players.FirstOrDefault(p => p.Position == Positions.Straddle);

        #region Action related

        [MethodImpl(MethodImplOptions.NoInlining)]
        ActionInHand FindLastActionFromPreviousStreet(Dictionary<string, List<ActionInHand>> actions, string nickname)
        {
            // Looks up the player's action list from the previous street by nickname.
            var playerActions = actions.GetValue(nickname);
            // The null-conditional turns a null list into a null result; an empty list also yields
            // null through LastOrDefault.
            return playerActions?.LastOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetMaxStacksizeAmongCallers(string nickname, Dictionary<string, CurrentActionData> currActionDatas)
        {
            double originalStacksize = currActionDatas[nickname].Stacksize;
            // Takes the largest stack among players marked IsCalled and subtracts this player's
            // current bet. Max throws when no entry is marked called. Example: called stacks 100
            // and 60 with a bet of 10 gives 90.
            double maxStacksizeAmongCallers = currActionDatas.Values.Where(data => data.IsCalled).Max(data => data.Stacksize) - currActionDatas[nickname].BetAmount;
            // The player can never risk more than their own stack: a stack of 80 against the 90
            // above returns 80.
            return Math.Min(originalStacksize, maxStacksizeAmongCallers);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ActionInHand FindOpponentsBetOrRaise(ActionInHand action, List<ActionInHand> actions)
        {
            // A fold has no opponent response to look for.
            if (action.Type == ActionTypes.Fold)
                return null;

            // The scan starts right after the action. If IndexOf finds no match it returns -1, so
            // the scan starts at the list's first element.
            int indexOfActionUnderConsideration = actions.IndexOf(action);
            for (int i = indexOfActionUnderConsideration + 1; i < actions.Count; i++)
                if (actions[i].Nickname != action.Nickname)
                    if (actions[i].IsNotFirstIn || actions[i].Type != ActionTypes.Fold)
                        return actions[i];
            return null;
        }

        #endregion

        #region Posotion helper methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Positions GetPosition(PlayerInHand player)
        {
            // Heads-up, the button posts the small blind and the other player is the big blind.
            if (Players.Count == 2)
                return player.SeatNmb == ButtonSeatNmb ? Positions.SB : Positions.BB;

            if (player.SeatNmb == ButtonSeatNmb)
                return Positions.BTN;

            int index = Players.IndexOf(player);
            int buttonIndex = Players.IndexOf(p => p.SeatNmb == ButtonSeatNmb);
            // Negative when the player sits after the button in list order: -1 is the next seat,
            // -2 the one after.
            int distance = buttonIndex - index;
            // With the button last in the list, the blinds wrap around to the first two entries.
            if (buttonIndex == Players.Count - 1)
            {
                if (index == 0)
                    return Positions.SB;
                else if (index == 1)
                    return Positions.BB;
            }
            // With the button second to last, the small blind is the last entry and the big blind
            // wraps to the first.
            if (buttonIndex == Players.Count - 2)
            {
                if (index == Players.Count - 1)
                    return Positions.SB;
                else if (index == 0)
                    return Positions.BB;
            }
            if (distance != -1)
            {
                if (distance == -2)
                    return Positions.BB;
                // Remaining seats become a single bit shifted by the counter-clockwise distance
                // plus two. Example: six players, button index 2. Player index 0 has distance 2,
                // giving 1 << 4. Player index 5 has distance 2 + 6 - 5 = 3, giving 1 << 5.
                return (Positions)(1 << (GetDistanceAgainstClock(buttonIndex, index, Players.Count) + 2));
            }
            // Only distance -1 reaches here, the seat right after the button.
            return Positions.SB;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PlayerInHand FindNextButton()
        {
            // Steps forward from the current dealer, wrapping past the end of the list, and skips
            // anyone who finished the hand with no chips.
            var indexOfCurrentButton = Players.IndexOf(p => p.IsDealer);
            for (int i = 1; i < Players.Count; i++)
            {
                var indexOfNextButton = indexOfCurrentButton + i;
                if (indexOfNextButton >= Players.Count)
                    indexOfNextButton -= Players.Count;
                if (Players[indexOfNextButton].StacksizeOnHandsEnd > 0)
                    return Players[indexOfNextButton];
            }
            // Every other player ended with an empty stack.
            throw new InvalidOperationException("Can't find next button");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetDistanceAgainstClock(int val1, int val2, int count)
        {
            // Counts seats backwards from val1 to val2, wrapping around the table. Example: val1
            // 2, val2 5, count 6 gives 3.
            if (val1 >= val2)
                return val1 - val2;
            else
                return (val1 + count) - val2;
        }

        #endregion

        #region Range helper methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Range GetRange(ActionInHand actionUnderConsideration)
        {
            switch (actionUnderConsideration.Type)
            {
                // A check allows any later bet from zero up to the effective stack among
                // voluntarily-invested players.
                case ActionTypes.Check: return new Range(0, actionUnderConsideration.EffStacksizeAmongVpiped);
                case ActionTypes.Bet: return new Range(BBAmount, actionUnderConsideration.EffStacksizeAmongVpiped);
                case ActionTypes.Raise:
                    // The minimum raise is twice the previous non-fold action's effective amount,
                    // or two big blinds when there is none. Example: a previous bet of 3 gives 6.
                    var amount = actionUnderConsideration.PreviousNonFoldAction == null ? 2 * BBAmount : 2 * actionUnderConsideration.PreviousNonFoldAction.AmountEff;
                    // The minimum is capped at the effective stack and passed through
                    // RoundDeviation; a 6 raise with an effective stack of 5 gives 5..5.
                    return new Range(Math.Min(amount, actionUnderConsideration.EffStacksize).RoundDeviation(), actionUnderConsideration.EffStacksize);
                case ActionTypes.Fold:
                case ActionTypes.Call:
                    // Fold and call share a range: from the amount to call, capped at the stack,
                    // up to the whole stack.
                    return new Range(Math.Min(actionUnderConsideration.AmountToCall, actionUnderConsideration.Stacksize), actionUnderConsideration.Stacksize);
                default: throw new ArgumentException();
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        double NewBetAmount(double previousBet)
        {
            // Limit games step by two big blinds and other games double. Example: previous 4 with
            // big blind 1 gives 6 in limit and 8 otherwise.
            if (IsLimit)
                return previousBet + 2 * BBAmount;
            return previousBet * 2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetPlayer(int seatNmb) => Players.SingleOrDefault(p => p.SeatNmb == seatNmb);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsPlayer(string nickname) => FindPlayer(nickname) != null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand FindPlayer(string nickname) => nickname == null ? null : Players.SingleOrDefault(p => p.Nickname == nickname);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand FindPlayer(PlayerAliasKey playerAliasKey)
        {
            // A default key stands for no player; a non-alias key resolves through its single
            // player's nickname.
            if (playerAliasKey.Equals(default(PlayerAliasKey)))
                return null;
            else if (!playerAliasKey.IsAlias)
                return FindPlayer(playerAliasKey.SinglePlayer.Nickname);

            // The alias entity is fetched by id; a missing entity yields null.
            var alias = playerAliasKey.AliasId.GetEntity<PlayerAlias>();
            if (alias == null)
                return null;

            PlayerInHand currPlayerOutcome;
            // Returns the first alias member seated in this hand, in the order of alias.Players.
            foreach (var player in alias.Players)
                if ((currPlayerOutcome = FindPlayer(player.Nickname)) != null)
                    return currPlayerOutcome;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand FindPlayer(Positions pos) => Players.SingleOrDefault(p => p.Position == pos);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PlayerInHand> GetPlayers(IEnumerable<string> nicknames) => nicknames.ToList(this.FindPlayer);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetUser() => Players.SingleOrDefault(p => p.IsHero);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreetData GetStreetData(Streets street)
        {
            // Preflop maps to index 0, and each later street maps to its enum value minus two. A
            // list shorter than that index gives null rather than an exception.
            int index = street == Streets.Preflop ? 0 : (int)street - 2;
            if (StreetDatas.Count <= index)
                return null;

            return StreetDatas[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Card> GetCardsOnStreet(Streets street)
        {
            // Preflop has no board cards, and streets the hand never reached give null.
            if (LastStreet < street || street == Streets.Preflop)
                return null;

            var streetData = GetStreetData(street);
            // The flop has a list of cards and falls back to an empty list. Later streets wrap
            // their one card in a new list.
            if (street == Streets.Flop)
                return streetData.StreetBoardCards ?? new List<Card>();
            return new List<Card>() { streetData.BoardStreetCard };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Card> GetCardsOnBoard(Streets street)
        {
            var cards = new List<Card>();
            // Collects cards street by street from the flop up to the given street in enum order;
            // streets with null cards add nothing.
            for (var i = Streets.Flop; i <= street; i++)
                cards.AddRange(GetCardsOnStreet(i) ?? new List<Card>());
            return cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerInHand GetHero()
        {
            // Without a hero name there is nothing to match; otherwise the first player with that
            // nickname is returned.
            if (Heroname == null)
                return null;
            return Players.FirstOrDefault(p => p.Nickname == Heroname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersFirstAction(string nickname)
            => GetStreetData(Streets.Preflop).Actions.FirstOrDefault(a => a.Nickname == nickname);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersLastAction(string nickname)
            => GetAllActions().LastOrDefault(a => a.Nickname == nickname);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ActionInHand> GetPlayersActionsOnStreet(string nickname, Streets street)
            => StreetDatas.FirstOrDefault(sd => sd.Street == street)?.Actions.Where(a => a.Nickname == nickname) ?? Enumerable.Empty<ActionInHand>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersAction(string nickname, int actionIndex)
            => GetAllActions().Where(a => a.Nickname == nickname).ElementAt(actionIndex);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand GetPlayersLastActionOnStreet(string nickname, Streets street)
            => StreetDatas.FirstOrDefault(sd => sd.Street == street)?.Actions.LastOrDefault(a => a.Nickname == nickname);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInHand FindLastAction()
        {
            if (StreetDatas == null)
                return null;
            // Scans streets backwards and skips null or empty action lists. The last action of the
            // latest street that has any is returned.
            for (int i = StreetDatas.Count - 1; i >= 0; i--)
            {
                var actions = StreetDatas[i].Actions;
                if (actions != null && actions.Count > 0)
                    return actions[actions.Count - 1];
            }
            return null;
        }

        public ActionInHand FirstAction => GetAllActions().FirstOrDefault();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ActionInHand> GetAllActions() => StreetDatas.SelectMany(sd => sd.Actions);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ActionInHand> GetActionsOnStreet(Streets street) => GetStreetData(street)?.Actions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetPlayersOnStreet(Streets street) => GetStreetData(street)?.GetPlayersOnStreet().ToList();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetLimit() => IsTourney ? TournamentInfo.BuyIn : BBAmount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreetData GetOrCreateStreetData(Streets street)
        {
            var streetData = StreetDatas.FirstOrDefault(sd => sd.Street == street);
            if (streetData == null)
                StreetDatas.Add(streetData = new StreetData { Street = street });
            return streetData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetPlayersLeftBeforeLastAction() => (byte)(LastAction?.PlayersLeftInHand ?? Players.Count);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetInitialPot() => Players.Sum(plyr => plyr.InitialStacksize - plyr.StacksizeOnHandsEnd);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsLastActionHerosFold()
        {
            if (LastAction == null)
                return false;
            // When HeroPlayerByConfig is null, the nickname is compared against null.
            return LastAction.Nickname == HeroPlayerByConfig?.Nickname && LastAction.Type == ActionTypes.Fold;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand CloneByParsingHh() => ParseHandHistory(this.HH, this.HH.GetStrokes(), Room, false, false);

        #region RemoveActions

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveActionsAfter(Streets street, int actionIndex, string nickname)
            => RemoveActionUntil(GetPlayersActionsOnStreet(nickname, street).ElementAt(actionIndex), false);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveActionUntilIncluding(ActionInHand lastAction) => RemoveActionUntil(lastAction, true);


        #endregion


        /// <summary>
        /// A hand without a table window gets the window of its open table (IFindTable); zero
        /// when no open table matches. Returns the hand.
        /// </summary>
        public Hand InitTableHwnd()
        {
            // The table lookup runs only while the handle is zero, so a handle that is already set
            // is kept.
            if (TableHwnd == IntPtr.Zero)
                TableHwnd = Workflow.Get<ZenreVex.Import.IFindTable>().FindTable(this);
            return this;
        }

    }

}
