/*
 * Turns a parsed hand into derived statistics. Process first checks the hand and trims capped
 * stacks. It drops sitting-out and empty-stack players, sorts seats and counts each position back
 * from the big blind. It then replays every street's actions in order, using a per-player
 * dictionary that holds the current stack, the street bet and the stack at the start of the
 * street, and marks each action with pot, stack and effective-stack ratios, possible bet or raise
 * ranges and preflop raise flags. After the replay it works out uncalled bets, end stacks,
 * next-hand estimates, tournament places and prizes, and rake shares. When an all-in reaches a
 * showdown with known cards, it also builds side pots and all-in equity. A hand may be processed
 * only once, and any failure other than LoadingBaseStatsException is wrapped in
 * HandProcessingException, logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Poker;
using HandProcessingException = ZenreVex.Common.HandProcessingException;
using ZenreVex.Model;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// Returns the same instance, so calls can be chained. IsProcessed is set before the try
        /// block, so a hand whose processing throws still counts as processed. A second call then
        /// fails with InvalidOperationException instead of replaying actions on state the first run
        /// had already partly changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand Process(IRegHelper iRegHelper)
        {
            if (iRegHelper == null)
                throw new ArgumentNullException(nameof(iRegHelper));

            // A processed hand has already changed stacks, investments and per-action fields in
            // place, so running the replay again would add every amount a second time.
            if (IsProcessed)
                throw new InvalidOperationException("Hand is already processed");

            IsProcessed = true;
            try
            {
                // A single seated player is rejected early. Every action replayed below needs at
                // least one opponent left in the dictionary, and the effective-stack maxima over
                // other players have nothing to take.
                if (Players.Count == 1)
                    throw new InvalidOperationException("Players.Count == 1");
                
                if (GameTypeOption == null)
                    throw new InvalidOperationException("GameTypeOption is null");
                
                // BBAmount divides almost every ratio below (stacks, pots and amounts in big
                // blinds), so a zero blind would turn them all into infinities or NaN.
                if (BBAmount.IsAlmostZero())
                    throw new InvalidOperationException("BBAmount is zero");

                // Only non-dynamic hands get their date moved, through TimeShiftHelper, by a shift
                // chosen per room.
                if (!IsDynamic)
                    DatePlayed = TimeShiftHelper.GetShifted(DatePlayed, Room);

                if (IsCap)
                {
                    // In capped games each starting stack is limited to 30 big blinds for one room
                    // and 20 for every other room. For example, BBAmount 0.5 at 20 gives CapAmount
                    // 10, so a starting stack of 14 is cut to 10 and a stack of 8 stays 8.
                    CapAmount = ((Room == Rooms.WinningPokerNetwork ? 30 : 20) * BBAmount).RoundDeviation();
                    foreach (PlayerInHand player in Players)
                        player.InitialStacksize = Math.Min(CapAmount, player.InitialStacksize);
                }
                else
                {
                    // With no cap, double.MaxValue makes every Math.Min against CapAmount below
                    // leave its other operand unchanged.
                    CapAmount = double.MaxValue;
                }

                // Tournament hands keep sitting-out players, because their blinds and antes are
                // still posted and they still count for places.
                if (!IsTourney)
                    RemoveSitoutedPlayers();

                // For complete, non-dynamic cash hands that have streets, players who are not
                // sitting out but started with exactly zero chips are dropped before positions are
                // assigned, so they take no seat in the position count.
                if (!IsDynamic && !IsPartial && !IsTourney && StreetDatas != null && StreetDatas.Count > 0)
                    Players.RemoveAll(x => !x.IsSittingOut && x.InitialStacksize == 0);

                // The sorted list order is the seat order used from here on. PositionIndex, the
                // count back from the big blind and the next-player walk for dynamic hands all
                // rely on it.
                Players.Sort(new ComparerLamda<PlayerInHand>(x => x.SeatNmb, x => x.SeatNmb.GetHashCode(), true));
                
                // Positions are computed for every non-dynamic hand. Dynamic hands get them only
                // for one hand-history format or when the hand is live; otherwise the positions
                // already on the players are kept.
                if (!IsDynamic || HhFormatRoom == Rooms.PartyPoker || IsLive)
                { 
                    // The big blind is found first from the player flagged as posting it first.
                    // Its list index is the anchor from which every other seat's position is
                    // counted.
                    int posIndentsFromBB = Players.IndexOf(x => x.PostedBigBlindFirst);
                    if (posIndentsFromBB == -1)
                    {
                        int posIndentsFromBtn = Players.IndexOf(x => x.IsDealer);
                        // When nobody is flagged as posting the big blind, the big blind is placed
                        // two seats after the dealer, or one seat in heads-up, wrapping around the
                        // list. For example, with 6 players and the dealer at index 5 this gives
                        // 7, which the next step wraps to 1.
                        posIndentsFromBB = posIndentsFromBtn == -1 ? -1 : Players.Count > 2 ? posIndentsFromBtn + 2 : posIndentsFromBtn + 1;
                        if (posIndentsFromBB >= Players.Count)
                            posIndentsFromBB -= Players.Count;
                    }

                    // Still -1 only when neither a big-blind poster nor a dealer was found,
                    // because the button fallback then keeps -1.
                    if (posIndentsFromBB == -1)
                        throw new InvalidOperationException("Can't find BB position");

                    // Each seat's position is a single bit, 1 shifted by how many seats it lies
                    // before the big blind in list order, wrapping by Players.Count. With 6
                    // players and the big blind at index 2, index 2 gets 1, index 1 gets 2, index
                    // 0 gets 4 and index 5 gets 1 << (6 + 2 - 5) = 8.
                    for (int playerIndex = 0; playerIndex < Players.Count; playerIndex++)
                    {
                        PlayerInHand p = Players[playerIndex];
                        p.PositionIndex = playerIndex;
                        // With a straddle, the seat right after the big blind in list order
                        // becomes Straddle. That is index BB + 1, or index 0 when the big blind
                        // sits last in the list, in which case the difference test alone would
                        // miss the wrap.
                        if (HasStraddle && ((posIndentsFromBB - playerIndex == -1 || (playerIndex == 0 && posIndentsFromBB == Players.Count - 1))))
                            p.Position = Positions.Straddle;
                        else
                            p.Position = (Positions) (posIndentsFromBB - playerIndex >= 0 ? 1 << posIndentsFromBB - playerIndex : 1 << Players.Count + posIndentsFromBB - playerIndex);

                        // For tournament hands in one format, the first-posted blind flags are set
                        // from the computed position rather than kept from parsing. Later steps
                        // such as the forced-bet sums depend on those flags.
                        if (HhFormatRoom == Rooms.PartyPoker && IsTourney) 
                        {
                            if (p.Position == Positions.BB)
                                Players[playerIndex].PostedBigBlindFirst = true;
                            else if (p.Position == Positions.SB)
                                Players[playerIndex].PostedSmallBlindFirst = true;
                        }

                        // In heads-up the small blind is treated as the dealer; otherwise the
                        // button seat is, so IsDealer always matches the positions just assigned.
                        p.IsDealer = Players.Count == 2 ? p.Position == Positions.SB : p.Position == Positions.BTN;
                    }
                }

                string heronameInConfig = ConfigRooms.I.GetHeroname(Room);
                // With no hero name configured for the room, the parsed hero is used. Otherwise it
                // is the first player whose nickname matches exactly, and it may be null when that
                // name is not at the table; later code checks for null before using it.
                HeroPlayerByConfig = string.IsNullOrWhiteSpace(heronameInConfig) ? HeroPlayer : Players.FirstOrDefault(x => x.Nickname == heronameInConfig);

                Players.ForEach(GetInvestmentInHand);

                foreach (PlayerInHand p in Players)
                {
                    // M adds up the forced money already in the pot: antes and first-posted
                    // blinds, plus a full blind for each out-of-queue post. For example, six antes
                    // of 0.1 with blinds of 0.5 and 1 give 2.1. M is then the starting pot for the
                    // replay and the divisor for every InM ratio.
                    M += p.PostedAnteAmount + p.PostedBigBlindAmount + p.PostedSmallBlindAmount;
                    if (p.PostedSmallBlindOutOfQueue)
                        M += SBAmount;
                    if (p.PostedBigBlindOutOfQueue)
                        M += BBAmount;
                }

                if (HasStraddle)
                    M += Straddle;
                
                // Holds one entry per player still in the hand, keyed by nickname. A fold removes
                // the player's entry, so lookups for an actor who folded earlier fail on purpose.
                // A duplicate nickname makes Add throw, and that error is wrapped like any other
                // failure.
                var curPlayerDataDict = new Dictionary<string, CurrentActionData>();
                // Positions of the players who have not folded. The in-position and
                // out-of-position checks for each action compare the actor against this list.
                var positions = new List<Positions>();
                foreach (PlayerInHand p in Players)
                {
                    p.InitialStacksizeInBB = (p.InitialStacksize/BBAmount).RoundDeviation();
                    p.InitialStacksizeInM = (p.InitialStacksize/M).RoundDeviation();

                    // ActivePlayersCount counts players who are not sitting out, or every player
                    // in a tournament. It is passed to the in-position-to-hero checks later.
                    if (!p.IsSittingOut || IsTourney)
                        ActivePlayersCount ++;

                    Chipsum += p.InitialStacksize;
                    double betOnStreet = 0;
                    // Forced money each player put in before the first action: the big blind for
                    // the BB seat, the small blind for the SB seat only if posted first, and the
                    // ante, plus any out-of-queue blinds and a posted straddle. For example, an SB
                    // posting 0.5 with a 0.1 ante gives 0.6.
                    betOnStreet += ((p.Position == Positions.BB ? p.PostedBigBlindAmount : p.Position == Positions.SB && p.PostedSmallBlindFirst ? p.PostedSmallBlindAmount : 0) + p.PostedAnteAmount).RoundDeviation();
                    if (p.PostedBigBlindOutOfQueue)
                        betOnStreet += BBAmount;
                    if (p.PostedSmallBlindOutOfQueue)
                        betOnStreet += SBAmount;
                    if (p.PostedStraddle)
                        betOnStreet += Straddle;

                    // The ante and an out-of-queue small blind leave the stack but are not counted
                    // in the street bet a player must match. For example, a 100 stack on the BB
                    // with blind 1 and ante 0.1 gets Stacksize 98.9, BetAmount 1 and
                    // InitialStacksizeOnStreet 99.9.
                    curPlayerDataDict.Add(p.Nickname, new CurrentActionData {Player = p, 
                        Stacksize = (p.InitialStacksize - betOnStreet).RoundDeviation(),
                        BetAmount = (betOnStreet - p.PostedAnteAmount - (p.PostedSmallBlindOutOfQueue ? SBAmount : 0)).RoundDeviation(),
                        InitialStacksizeOnStreet = (p.InitialStacksize - p.PostedAnteAmount - (p.PostedSmallBlindOutOfQueue ? SBAmount : 0)).RoundDeviation()});
                    // Investment starts from the forced bets just summed. Each replayed action
                    // then adds the money it moves from the stack.
                    p.InvestmentInHand = betOnStreet;
                    if (p.IsCardsKnown)
                    {
                        HasKnownCards = true;
                        if (IsTexasHoldem)
                            p.PreflopCardsNmb = p.PocketCardsHoldem.GetPreflopCellNmb();
                    }

                    p.ActionStamps = new Dictionary<Streets, string>();
                    p.IsHero = p.Nickname == Heroname;
                    
                    if (p.IsHero)
                    {
                        HeroPosition = p.Position;
                        // The hero's position in the next hand is taken from the current position,
                        // the seat count and whether there is a straddle.
                        HerosPositionInNextHand = HeroPosition.GetNextPosition(Players.Count, HasStraddle);
                    }
                    
                    // The configured hero always counts as a regular. Other players are classified
                    // through IRegHelper for this room and game type. Add throws if a nickname
                    // appears twice.
                    DicNickname_IsReg.Add(p.Nickname, iRegHelper != null && (p == HeroPlayerByConfig || iRegHelper.IsReg(p.Nickname, Room, GameTypeOption)));
                    // These are starting values for the replay. LastActionStreet is overwritten
                    // with the street of every action, so only players who never act keep River.
                    p.LastActionStreet = Streets.River;
                    p.LastSeenStreet = Streets.Preflop;
                    if (p.PostedBigBlindOutOfQueue)
                        SomebodyPostedBbOutOfQueue = true;
                    // PlayerOnBB and PlayerOnStraddle are needed after the replay, when everyone
                    // folded to the blind or the straddle and their uncalled part must be set.
                    if (p.Position == Positions.BB)
                        PlayerOnBB = p;
                    else if (p.PostedStraddle)
                        PlayerOnStraddle = p;

                    // In one format a player who posted the small blind first from a seat other
                    // than SB is not covered by the forced-bet sum above, so that blind is added
                    // to their investment here.
                    if (HhFormatRoom == Rooms.Winamax && p.PostedSmallBlindFirst && p.Position != Positions.SB)
                        p.InvestmentInHand += SBAmount;
                    
                    positions.Add(p.Position);
                }

                // Under the bit encoding above, the largest Positions value belongs to the seat
                // counted farthest back from the big blind.
                FirstPlayerToAct = Players.WithMaxValue(x => x.Position);
                FirstPlayerToAct.IsFirstToActInHand = true;

                // potSum is the running pot and mustBetInPot is the money put in on the current
                // street. Both start at M and are updated by every action. mustBetInPot is reset
                // at each street end, after it is passed to the rake estimate.
                double mustBetInPot = M;
                double potSum = M;
                // Despite its name, this set collects nicknames of players whose most recent
                // action was not a fold; a fold removes the name. It decides whether an action
                // counts as a regular acting against fish only.
                var folded = new HashSet<string>();

                // Each player's actions in replay order. Each new action is linked from the
                // player's previous one through NextPlayersAction.
                var actionsDictionary = new Dictionary<string, List<ActionInHand>>();

                // True when there are no streets or the first street has no actions yet.
                IsInInitialState = StreetDatas.Count == 0 || StreetDatas[0].Actions.Count == 0;

                bool heroLeftInHand = HasHero;
                bool heroConfigLeftInHand = HeroPlayerByConfig != null;
                bool wasOpenRaise = false;
                bool was3Bet = false;
                bool was4Bet = false;

                // True when no street holds any action, which also covers an empty StreetDatas.
                // Several payout and uncalled-bet rules below depend on it.
                IsAutoAllinAfterBlinds = StreetDatas.All(x => x.Actions == null || x.Actions.Count == 0);

                var playersInAllinList = new List<string>();
                foreach (StreetData street in StreetDatas)
                {
                    // Only players who went all-in on earlier streets are counted, because this
                    // street's all-ins are added to the list during its own replay.
                    street.PlayersInAllinCount = playersInAllinList.Count;
                    LastStreet = street.Street;
                    // Board grows street by street from card abbreviations. Side-pot boards later
                    // take a prefix of it, twice the street number in characters.
                    if (street.StreetBoardCards != null)
                        Board += street.StreetBoardCards.AggregateToStr(c => c.Abbreviation);

                    if (street.Street == Streets.Flop && curPlayerDataDict.Count == 2)
                        curPlayerDataDict.ForEach(x => x.Value.Player.WasHuOnFlop = true);

                    if (street.Street != Streets.Preflop)
                        curPlayerDataDict.ForEach(x => x.Value.Player.IsDoingVpip = true);

                    // Each postflop street starts from the stack left after the previous street,
                    // which is the base for that street's effective stacks.
                    if (street.Street != Streets.Preflop)
                        foreach (KeyValuePair<string, CurrentActionData> p in curPlayerDataDict)
                            p.Value.InitialStacksizeOnStreet = p.Value.Stacksize;

                    // In one format, players who never VPIPed preflop are dropped from the live
                    // dictionary before postflop streets. Any later action by them would then
                    // throw "acts after fold".
                    if (HhFormatRoom == Rooms.PartyPoker && street.Street != Streets.Preflop)
                    {
                        foreach (PlayerInHand p in Players.Where(x => !x.DidVpip))
                            curPlayerDataDict.RemoveIfExists(p.Nickname);
                    }

                    if (street.Actions.Count == 0)
                    {
                        // For a dynamic hand whose current postflop street has no actions yet, the
                        // last action of the previous street is given the next player: the
                        // non-folded player with the largest DistanceToBtn.
                        if (IsDynamic && street.Street != Streets.Preflop)
                        {
                            StreetData prevStreet = StreetDatas.PreviousTo(street);
                            if (prevStreet.Actions.Count > 0)
                                prevStreet.Actions.Last().NextPlayerToAct =
                                    Players.Where(x => !x.IsFolded).WithMaxValue(x => x.Position.DistanceToBtn());
                        }

                        // A non-dynamic postflop street without actions still gets its starting
                        // pot, the running pot minus any bets returned to players.
                        if (street.Street != Streets.Preflop && !IsDynamic)
                        {
                            street.InitialPot = potSum;
                            Players.Where(x => x.ReturnedBet > 0).ForEach(x => street.InitialPot -= x.ReturnedBet);
                            street.InitialPotInBB = (street.InitialPot / BBAmount).RoundDeviation();
                        }
                    }
                    else
                    {
                        LastStreetWithAction = street.Street;
                        var playersWhoActedOnStreet = new List<string>();

                        // Each street with actions starts from the pot that is left after the
                        // previous street's rake deduction.
                        street.InitialPot = potSum;
                        street.InitialPotInBB = (potSum/BBAmount).RoundDeviation();
                        
                        // Despite its name this is the current street. It is used for each actor's
                        // LastActionStreet and action stamps.
                        Streets prevStreet = street.Street;
                        bool wasNotFoldPlayerLeftInHand = false;

                        ActionInHand previousNonFoldAction = null;
                        bool wasRaisedOpenRaise = false;
                        // Despite its name, this turns true once any action other than a fold or
                        // check happens, and it starts true preflop because the blinds are already
                        // in. It tells whether an unlabeled all-in is a bet or a call/raise and
                        // whether a capped action is a raise.
                        bool wasFoldOnStreet = street.Street == Streets.Preflop;

                        // These hold the last raise size and the highest bet on the street.
                        // No-limit minimum raises are their sum. Preflop with big bet 1, the first
                        // raise must reach 2. After a raise to 3, the raise size becomes max(1, 3
                        // - 1) = 2 and the bet becomes 3, so the next minimum is 5.
                        double uncalledMustBetOpenRaise = street.Street == Streets.Preflop ? PreflopBigBet : 0;
                        double uncalledMustBet = street.Street == Streets.Preflop ? PreflopBigBet : 0;
                        int raisesOnStreet = 0;
                        string previousActionStamp = null;
                        bool wasRaisedOnStreet = false;
                        for (int index = 0; index < street.Actions.Count; index ++)
                        {
                            ActionInHand action = street.Actions[index];
                            // Any non-fold action, even a check, marks that somebody voluntarily
                            // played. This later controls the walk handling and some payout rules.
                            if (action.Type != ActionTypes.Fold)
                                SomebodyDidVip = true;
                            LastAction = action;
                            PlayerInHand playerInHandData = FindPlayer(action.Nickname);
                            // Every action must come from a player still in the live dictionary.
                            // Otherwise the hand is rejected and the error is wrapped like any
                            // other failure.
                            if (!curPlayerDataDict.ContainsKey(action.Nickname))
                                throw new System.InvalidOperationException($"{action.Nickname} acts after fold");

                            CurrentActionData actionPlayerData = curPlayerDataDict[action.Nickname];
                            // The left-in-hand flags are written before the fold check below, so
                            // the hero's own folding action still shows the hero as in the hand.
                            action.IsHero = HasHero && action.Nickname == Heroname;
                            action.IsHeroLeftInHand = heroLeftInHand;
                            action.IsHeroByConfigLeftInHand = heroConfigLeftInHand;
                            
                            if (action.IsHero && action.Type == ActionTypes.Fold)
                                heroLeftInHand = false;
                            
                            if (heroConfigLeftInHand && action.Nickname == HeroPlayerByConfig.Nickname && action.Type == ActionTypes.Fold)
                                heroConfigLeftInHand = false;

                            if (!IsDynamic && !IsLive)
                            {
                                // An all-in that has no parsed type gets one here. It is a Bet
                                // when nothing has been put in on the street yet. It is a Call
                                // when the player's total does not exceed the largest street bet,
                                // and a Raise otherwise. For example, an existing bet of 2 plus 5
                                // against a top bet of 6 makes 7, a raise.
                                if (!action.ParsedData.Type.HasValue 
                                    && action.ParsedData.IsAllin.HasValue && action.ParsedData.IsAllin.Value)
                                {
                                    if (!wasFoldOnStreet)
                                        action.Type = ActionTypes.Bet;
                                    else
                                    {
                                        if (actionPlayerData.BetAmount + action.Amount <= curPlayerDataDict.Values.Max(x => x.BetAmount))
                                            action.Type = ActionTypes.Call;
                                        else
                                        {
                                            action.Type = ActionTypes.Raise;
                                            // For one format the all-in raise amount is turned
                                            // into a total by adding the player's current street
                                            // bet.
                                            if (HhFormatRoom == Rooms.IPoker)
                                                action.Amount = (action.Amount + actionPlayerData.BetAmount).RoundDeviation();
                                        }
                                    }
                                }
                            }

                            // In these formats raise amounts are changed into totals by adding the
                            // player's current street bet. Actions already marked
                            // IsDynamicallyProcessed are skipped so the bet is not added twice.
                            if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.Pacific || HhFormatRoom == Rooms.WinningPokerNetwork)
                            {
                                if (action.Type == ActionTypes.Raise)
                                {
                                    if (!IsDynamic || !action.IsDynamicallyProcessed)
                                    {
                                        action.Amount = (action.Amount + actionPlayerData.BetAmount).RoundDeviation();
                                    }
                                }
                            }

                            // For dynamic hands read by three side-software sources, call amounts
                            // have the player's current street bet taken off, unless the action
                            // was already handled in an earlier dynamic pass.
                            if (IsDynamic && !action.IsDynamicallyProcessed && action.Type == ActionTypes.Call)
                                if (SideSoftware == SideSoftware.StarsCaption || SideSoftware == SideSoftware.PacificCaption || SideSoftware == SideSoftware.PacificCaption2)
                                {
                                    action.Amount = (action.Amount - actionPlayerData.BetAmount).RoundDeviation();
                                }

                            if (HhFormatRoom == Rooms.Winamax && actionPlayerData.Player.PostedSmallBlindOutOfQueue
                                && action.Type == ActionTypes.Raise && street.Street == Streets.Preflop)
                            {
                                if (!IsDynamic || !action.IsDynamicallyProcessed)
                                {
                                    // In one format a preflop raise by a player who posted the
                                    // small blind out of queue is reduced by that small blind.
                                    action.Amount -= SBAmount;
                                }
                            }
                            
                            if (HhFormatRoom == Rooms.WinningPokerNetwork && IsCap)
                            {
                                // In capped games of one format, an untyped capped action becomes
                                // a Raise when there is already a bet on the street and a Bet
                                // otherwise.
                                if (!action.ParsedData.Type.HasValue 
                                    && action.ParsedData.IsCapped.HasValue && action.ParsedData.IsCapped.Value)
                                    action.Type = wasFoldOnStreet ? ActionTypes.Raise : ActionTypes.Bet;                            
                            }

                            street.LastActionType = action.Type;

                            if (street.Street == Streets.Preflop)
                            {
                                // Each preflop action records the short codes of all earlier
                                // preflop actions, and the first action gets null. After the
                                // street, each player's first stamp is turned into
                                // PreflopActionFacing.
                                action.PreviousActionStamp = previousActionStamp;
                                previousActionStamp += action.Type.ToShortAbr();
                            }

                            action.InitialPotOnStreet = street.InitialPot;
                            action.ShortAbbr = action.Type.ToShortAbr();
                            action.IndexOnStreet = index;
                            // The position is read below (in position to the players in the pot),
                            // so it is set first.
                            action.Position = playerInHandData.Position;
                            
                            // The same key as actionPlayerData, so both names point to the acting
                            // player's entry, and changes through either one are shared.
                            CurrentActionData actionVillainData = curPlayerDataDict[action.Nickname];
                            action.Stacksize = actionVillainData.Stacksize;
                            action.StacksizeToInitialPot = (actionVillainData.Stacksize / street.InitialPot).RoundDeviation();
                            action.StacksizeInBB = (actionVillainData.Stacksize / BBAmount).RoundDeviation();
                            action.StacksizeInM = (actionVillainData.Stacksize / M).RoundDeviation();
                            
                            action.PotBeforeAction = potSum;
                            action.IsReg = DicNickname_IsReg[action.Nickname];
                            action.IsFish = !action.IsReg;
                            // True when the actor is a fish, or when at least two regulars, the
                            // actor included, are still in the hand.
                            action.IsFishOrAtLeast2RegsLeft = action.IsFish || curPlayerDataDict.Keys.Count(x => DicNickname_IsReg[x]) >= 2;
                            // True only in heads-up with the configured hero still holding chips,
                            // when the acting player is the hero's opponent.
                            action.DoesOnlyUserLeftAsOpponent = HeroPlayerByConfig != null 
                                && curPlayerDataDict.Count == 2 && action.Nickname != HeroPlayerByConfig.Nickname 
                                && curPlayerDataDict.Any(x => x.Key == HeroPlayerByConfig.Nickname && x.Value.Stacksize.IsGreater(0));
                            // If any player has a non-fold action recorded, this is true only for
                            // a regular actor when none of those players is a regular, and that
                            // can include the actor. If none is recorded, a regular actor
                            // qualifies only as the sole regular still in the hand.
                            action.IsRegVsFishAction = !action.IsFish && !(folded.Count > 0 ? folded.Any(x => DicNickname_IsReg[x]) : action.IsFishOrAtLeast2RegsLeft);
                            action.PlayersLeftInHand = (byte)curPlayerDataDict.Keys.Count;
                            action.VillainsLeftInHand = curPlayerDataDict.Where(x => x.Key != action.Nickname).Select(x => x.Key).ToList();
                            
                            if (HasStraddle)
                                action.PostedStraddle = PlayerOnStraddle != null && action.Nickname == PlayerOnStraddle.Nickname;

                            // With no opponent left the effective-stack maximum below has nothing
                            // to take, so the hand is rejected here.
                            if (action.VillainsLeftInHand.Count == 0)
                                throw new InvalidOperationException($"No players left except hero in hand when action on {prevStreet} {action}");

                            // The effective stack is the smallest of the cap, the actor's stack at
                            // street start and the largest opponent stack at street start. For
                            // example, an actor with 80 against opponents with 50 and 120 gets 80.
                            double biggestStack = curPlayerDataDict.Where(kv => kv.Key != action.Nickname).Max(kv => kv.Value.InitialStacksizeOnStreet);
                            action.EffStacksize = Math.Min(CapAmount, Math.Min(actionVillainData.InitialStacksizeOnStreet, biggestStack));

                            if (action.EffStacksize > actionPlayerData.InitialStacksizeOnStreet)
                                action.EffStacksize = actionPlayerData.InitialStacksizeOnStreet;

                            List<CurrentActionData> vpipedVillainData = curPlayerDataDict.Where(x => x.Key != action.Nickname).Select(x => x.Value).ToList();
                            // The same minimum again, taken over the other players still in the
                            // dictionary. DefaultIfEmpty keeps Max from throwing on an empty list.
                            action.EffStacksizeAmongVpiped = Math.Min(CapAmount, Math.Min(actionVillainData.InitialStacksizeOnStreet, vpipedVillainData.Select(x => x.InitialStacksizeOnStreet).DefaultIfEmpty().Max()));
                            action.EffStacksizeAmongVpipedInBB = (action.EffStacksizeAmongVpiped / BBAmount).RoundDeviation();
                            action.EffStacksizeAmongVpipedInM = (action.EffStacksizeAmongVpiped / M).RoundDeviation();

                            // Preflop, these flags tell whether the actor will act after, or
                            // before, every opponent still in the hand on later streets.
                            if (street.Street == Streets.Preflop && vpipedVillainData.Count > 0)
                            {
                                action.IsInPositionToPlayersVpiped = vpipedVillainData.All(x => action.Position.IsInPositionPostflop(x.Player.Position));
                                action.IsOutOfPositionToPlayersVpiped = !action.IsInPositionToPlayersVpiped && vpipedVillainData.All(x => x.Player.Position.IsInPositionPostflop(action.Position));
                            }

                            // The action amount is capped at the effective stack, so 100 against
                            // an effective 80 counts as 80 in every ratio.
                            action.AmountEff = action.Amount;
                            if (action.AmountEff > action.EffStacksize)
                                action.AmountEff = action.EffStacksize;

                            action.AmountToCall = AmountToCall(action.Nickname, curPlayerDataDict);
                            // Raise amounts are totals for the street, so only the part above the
                            // player's existing bet is new money. Other actions are taken as new
                            // money in full.
                            action.AmountInvestedByAction = action.Type == ActionTypes.Raise ? action.Amount - actionVillainData.BetAmount : action.Amount;

                            // When facing a bet, each player's street bet is capped at the level
                            // the actor reaches by calling, and the sum is taken off the pot. For
                            // example, with pot 10 holding bets of 2 (actor) and 6, a call of 4
                            // reaches 6, so 10 - (2 + 6) = 2.
                            double effPotBeforeAction = potSum;
                            if (action.AmountToCall > 0)
                            {
                                double betAmountAfterCall = actionVillainData.BetAmount + action.AmountToCall;
                                effPotBeforeAction =  potSum - curPlayerDataDict.Values.Sum(x => x.BetAmount > betAmountAfterCall
                                                                                ? betAmountAfterCall : x.BetAmount);
                            }

                            action.EffPotBeforeAction = effPotBeforeAction;

                            action.AmountToEffectiveStack = (action.AmountEff / action.EffStacksize).RoundDeviation();
                            action.AmountEffInBB = (action.AmountEff / BBAmount).RoundDeviation();
                            action.AmountEffInM = (action.AmountEff / M).RoundDeviation();

                            action.AmountToInitialPot = (action.AmountEff / street.InitialPot).RoundDeviation();
                            action.AmountToPot = (action.AmountEff / effPotBeforeAction).RoundDeviation();
                            // If there is no earlier non-fold action, or its amount is near zero,
                            // the ratio falls back to double.MaxValue.
                            action.AmountToPrevAction = (previousNonFoldAction != null && !previousNonFoldAction.AmountEff.IsAlmostZero() ? action.AmountEff / previousNonFoldAction.AmountEff : double.MaxValue).RoundDeviation();
                            
                            action.EffStacksizeInBB = (action.EffStacksize / BBAmount).RoundDeviation();
                            action.EffStacksizeInM = (action.EffStacksize / M).RoundDeviation();
                            action.EffStacksizeToInitPot = (action.EffStacksize / street.InitialPot).RoundDeviation();
                            action.EffStacksizeToPot = (action.EffStacksize / effPotBeforeAction).RoundDeviation();
                            action.EffStacksizeToPrevAction = previousNonFoldAction != null ? (action.EffStacksize / previousNonFoldAction.AmountEff).RoundDeviation() : 0;

                            action.BetAmountEff = actionPlayerData.BetAmount;
                            // No-limit ranges: before facing a bet, preflop raises run from twice
                            // the preflop big bet and postflop bets from one big blind, up to the
                            // effective stack, and both are cut to the effective stack. Facing a
                            // bet, a raise is allowed only when the stack left after the current
                            // bet is more than the call. Its minimum is the last raise size plus
                            // the highest bet.
                            if (!IsLimit)
                            {
                                if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                                {
                                    if (action.Street == Streets.Preflop)
                                        action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2*PreflopBigBet), action.EffStacksize);
                                    else
                                        action.PossibleBetAmountRange = new Range(BBAmount, action.EffStacksize);
                                }
                                else
                                {
                                    if (action.EffStacksize - action.BetAmountEff <= action.AmountToCall)
                                        action.IsRaisePossible = false;
                                    else
                                        action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, uncalledMustBetOpenRaise + uncalledMustBet), action.EffStacksize);
                                }
                            }
                            else
                            {
                                // Limit games use fixed sizes. Preflop, before facing a bet, the
                                // size is twice the preflop big bet. A postflop bet is one big
                                // blind on the flop and two on later streets. A raise keeps its
                                // own amount. Each is capped by the effective stack.
                                if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                                {
                                    if (action.Street == Streets.Preflop)
                                        action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2 * PreflopBigBet), Math.Min(action.EffStacksize, 2 * PreflopBigBet));
                                    else
                                    {
                                        double raiseAmount = Math.Min(action.Street == Streets.Flop ? BBAmount : 2 * BBAmount, action.EffStacksize);
                                        action.PossibleBetAmountRange = new Range(raiseAmount, raiseAmount);
                                    }
                                }
                                else if (action.Type == ActionTypes.Raise)
                                {
                                    action.IsRaisePossible = true;
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, action.Amount), Math.Min(action.EffStacksize, action.Amount));
                                }
                                else
                                {
                                    // Facing a bet in limit, a raise is possible while there are
                                    // fewer than four raises and the stack covers the bet plus one
                                    // small step. Its size adds 2 big blinds up to the flop and 4
                                    // later, so a flop bet of 1 with blind 1 raises to 3.
                                    action.IsRaisePossible = raisesOnStreet < 4 && action.EffStacksize > actionPlayerData.BetAmount + (street.Street <= Streets.Flop ? BBAmount : 2 * BBAmount);
                                    if (action.IsRaisePossible)
                                    {
                                        double raiseAmount = Math.Min(action.EffStacksize, actionPlayerData.BetAmount + (street.Street <= Streets.Flop ? 2 * BBAmount : 4 * BBAmount));
                                        action.PossibleRaiseAmountRange = new Range(raiseAmount, raiseAmount);
                                    }
                                }
                            }

                            // Only bets and raises change the last raise size and the raise count.
                            // The highest bet is updated for every action.
                            if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise)
                            {
                                uncalledMustBetOpenRaise = Math.Max(uncalledMustBetOpenRaise,
                                    (action.Type == ActionTypes.Call ? action.BetAmountEff + action.Amount : action.Amount) - uncalledMustBet);
                                raisesOnStreet ++;
                            }
                            uncalledMustBet = Math.Max(uncalledMustBet, action.Type == ActionTypes.Call ? actionVillainData.BetAmount + action.Amount : action.Amount);
                            // These override the raise flags set above. A raise counts as possible
                            // exactly when the computed range has a positive right bound.
                            action.IsRaisePossible = action.PossibleRaiseAmountRange.Right > 0;
                            action.IsRaiseNotAllinPossible = action.IsRaisePossible && action.PossibleRaiseAmountRange.Left < action.EffStacksize;
                            // A call is an all-in call when the current bet plus the call equals
                            // the effective stack within 1e-06.
                            action.IsCallAllinPossible = (action.BetAmountEff + action.AmountToCall).IsAlmostEqual(action.EffStacksize, 1e-06);
                            action.IsCallNotAllinPossible = !action.IsCallAllinPossible;

                            if (action.Type == ActionTypes.Fold)
                                playerInHandData.FoldedBeforeShowdown = true;

                            // A raise moves only the part above the existing street bet out of the
                            // stack. For example, with 2 already in, a raise to 8 takes 6.
                            double toPot = (action.Amount - (action.Type == ActionTypes.Raise ? actionVillainData.BetAmount : 0)).RoundDeviation();
                            actionVillainData.Stacksize -= toPot;
                            // The action keeps the investment from before it, and the player's
                            // running total then goes up by the same amount that left the stack.
                            action.InvestmentInHand = playerInHandData.InvestmentInHand;
                            playerInHandData.InvestmentInHand += toPot;

                            // Preflop, every action before the first raise had the chance to limp.
                            if (street.Street == Streets.Preflop && !wasRaisedOnStreet)
                                action.HadLimpOpportunity = true;

                            action.NotFoldHappedBefore = wasNotFoldPlayerLeftInHand;

                            if (!wasRaisedOnStreet)
                            {
                                // Only the first raise on a street sets
                                // IsFirstRaiseActionOnStreet. Actions before it record whether a
                                // raise was open to them.
                                if (action.Type == ActionTypes.Raise)
                                {
                                    action.IsFirstRaiseActionOnStreet = true;
                                    action.IsFirstRaiseActionOnStreetPossible = true;
                                    wasRaisedOnStreet = true;
                                }
                                else
                                    action.IsFirstRaiseActionOnStreetPossible = action.IsRaisePossible;
                            }

                            action.PreviousNonFoldAction = previousNonFoldAction;
                            // Links the actor's previous action to this one and marks that this is
                            // not the actor's first action in the hand.
                            ActionInHand prevAction = actionsDictionary.GetValue(action.Nickname)?.LastOrDefault();
                            if (prevAction != null)
                            {
                                prevAction.NextPlayersAction = action;
                                action.IsNotFirstIn = true;
                            }

                            // Until the player's first non-fold preflop action sets DidVpip, the
                            // effective stacks on first action are recalculated from starting
                            // stacks. One uses the largest non-folded opponent and the other the
                            // largest one that has VPIPed, so the value from the player's last
                            // action before that remains.
                            if (!playerInHandData.DidVpip)
                            {
                                double stackOfVpipedVillain = 0;
                                double effVpipedStackOfVillain = 0;
                                foreach (PlayerInHand villain in Players)
                                {
                                    if (villain != playerInHandData && !villain.IsFolded)
                                    {
                                        if (villain.InitialStacksize > stackOfVpipedVillain)
                                            stackOfVpipedVillain = villain.InitialStacksize;

                                        if (villain.DidVpip && villain.InitialStacksize > effVpipedStackOfVillain)
                                            effVpipedStackOfVillain = villain.InitialStacksize;
                                    }
                                }
                                
                                if (stackOfVpipedVillain > 0)
                                    playerInHandData.EffStackOnFirstAction = Math.Min(playerInHandData.InitialStacksize, stackOfVpipedVillain);

                                if (!effVpipedStackOfVillain.IsAlmostZero())
                                    playerInHandData.EffStackAmongVpipedOnFirstAction = Math.Min(playerInHandData.InitialStacksize, effVpipedStackOfVillain);
                            }

                            // The folder's dynamic effective stack is computed before the removal,
                            // so the maximum still runs over the players in the hand, folder
                            // included. After removal the player no longer counts as in the hand,
                            // for the position list or later actions.
                            if (action.Type == ActionTypes.Fold)
                            {
                                playerInHandData.IsFolded = true;
                                FoldedPlayers.Add(playerInHandData);
                                playerInHandData.StacksizeInBBDynamic = (playerInHandData.StacksizeDynamic/BBAmount).RoundDeviation();
                                playerInHandData.EffStacksizeInBBDynamic = (Math.Min(actionPlayerData.InitialStacksizeOnStreet, curPlayerDataDict.Values.Where(x => x.Player.StacksizeDynamic > 0 
                                || x.InitialStacksizeOnStreet > 0).Max(x => x.InitialStacksizeOnStreet)) /BBAmount).RoundDeviation();
                                curPlayerDataDict.Remove(playerInHandData.Nickname);

                                if (folded.Contains(action.Nickname))
                                    folded.Remove(action.Nickname);
                                positions.Remove(playerInHandData.Position);
                            }
                            else
                            {
                                // A preflop call before any raise is a limp.
                                if (action.Type == ActionTypes.Call && street.Street == Streets.Preflop && !wasRaisedOnStreet)
                                    action.IsLimp = true;

                                // A non-fold action adds the actor to the set of players whose
                                // latest action was not a fold, and it becomes the reference for
                                // the ratio to the previous action.
                                if (!folded.Contains(action.Nickname))
                                    folded.Add(action.Nickname);
                                
                                wasNotFoldPlayerLeftInHand = true;
                                previousNonFoldAction = action;
                            }

                            playerInHandData.LastActionStreet = prevStreet;
                            actionsDictionary.AddOrAddToList(action.Nickname, action);

                            playerInHandData.ActionStamps.AddOrAddToStr(prevStreet, action.Type.ToShortAbr());

                            // Any preflop action other than a fold counts as VPIP here, including
                            // a check by the big blind.
                            if (action.Street == Streets.Preflop && action.Type != ActionTypes.Fold)
                                playerInHandData.DidVpip = true;

                            // Non-raise amounts go fully into the pot and the street bet. A raise
                            // adds only its excess and sets the bet to the raise total. For
                            // example, pot 5 with an existing bet of 2 and a raise to 8 becomes
                            // 11.
                            if (action.Type != ActionTypes.Raise)
                            {
                                if (action.AmountEff > 0)
                                {
                                    potSum = (potSum + action.AmountEff).RoundDeviation();
                                    mustBetInPot = (mustBetInPot + action.AmountEff).RoundDeviation();

                                    actionVillainData.BetAmount = (actionVillainData.BetAmount + action.AmountEff).RoundDeviation();
                                }
                            }
                            else
                            {
                                potSum = potSum + action.AmountEff - actionVillainData.BetAmount;
                                mustBetInPot = (mustBetInPot + action.AmountEff - actionVillainData.BetAmount).RoundDeviation();

                                actionVillainData.BetAmount = action.AmountEff;
                                if (!PositionOfFirstRaiser.HasValue)
                                    PositionOfFirstRaiser = action.Position;
                            }

                            // Folders were removed above, so only non-fold actions are checked.
                            // Near-all-in means less than 1.5 big blinds left over the street bet,
                            // and all-in means under 0.01. Eff 20 with bet 19 at blind 1 is
                            // near-all-in but not all-in.
                            if (curPlayerDataDict.ContainsKey(action.Nickname))
                            {
                                action.IsAlmostAllin = action.EffStacksize - curPlayerDataDict[action.Nickname].BetAmount < 1.5 * BBAmount;
                                if (action.IsAlmostAllin)
                                {
                                    playerInHandData.AlmostAllinStreet = street.Street;
                                    action.IsAllin = action.EffStacksize - curPlayerDataDict[action.Nickname].BetAmount < 0.01;
                                }
                            }

                            if (action.IsAllin)
                            {
                                street.ContainsAllinAction = true;
                                playerInHandData.AllinStreet = street.Street;
                                playersInAllinList.Add(action.Nickname);
                            }

                            // Each distinct player acting on the street is counted once in the
                            // street's active count.
                            if (!wasRaisedOpenRaise && !playersWhoActedOnStreet.Contains(action.Nickname))
                            {
                                playersWhoActedOnStreet.Add(action.Nickname);
                                street.ActivePlayersCount++;
                            }

                            if (action.Street == Streets.Flop)
                                playerInHandData.SawFlop = true;

                            // The street is capped after a check or call, or when an all-in
                            // happened and there is already a bet on the street.
                            if (action.Type != ActionTypes.Fold)
                                street.ActionCapped = street.ContainsAllinAction && wasFoldOnStreet || action.Type == ActionTypes.Check || action.Type == ActionTypes.Call;

                            if (action.Type != ActionTypes.Fold && action.Type != ActionTypes.Check)
                                wasFoldOnStreet = true;

                            // Preflop raises are counted in order: the first is the open raise,
                            // the second the 3-bet, and any later one sets the 4-bet flag. Calls
                            // are sorted by the last raise level before them.
                            if (street.Street == Streets.Preflop)
                            {
                                if (action.Type == ActionTypes.Raise)
                                {
                                    if (!wasOpenRaise)
                                    {
                                        playerInHandData.OpenRaisedPreflop = true;
                                        wasOpenRaise = true;
                                    }
                                    else if (!was3Bet)
                                    {
                                        playerInHandData.Did3betPreflop = true;
                                        was3Bet = true;
                                    }
                                    else if (wasOpenRaise && was3Bet)
                                    {
                                        was4Bet = true;
                                    }
                                }
                                else if (action.Type == ActionTypes.Call)
                                {
                                    if (wasOpenRaise && !was3Bet)
                                        playerInHandData.CalledOpenRaisePreflop = true;
                                    else if (wasOpenRaise && was3Bet && !was4Bet)
                                        playerInHandData.Called3betPreflop = true;
                                }
                            }

                            // Compared with every position still in the list apart from the
                            // actor's own. An actor with no opponents left gets both flags true,
                            // since All over an empty set is true.
                            action.IsInPositionToPlayersLeft = positions.NotEqual(playerInHandData.Position).All(x => playerInHandData.Position.IsInPositionPostflop(x));
                            action.IsOutOfPositionToPlayersLeft = positions.NotEqual(playerInHandData.Position).All(x => x.IsInPositionPostflop(playerInHandData.Position));

                            // For dynamic hands the next actor is the first non-folded player
                            // walking on from this actor in seat order. The action is then marked
                            // processed so the amount adjustments above skip it next time.
                            if (IsDynamic)
                            {
                                action.NextPlayerToAct = Players.EnumerateAllFromItem(x => x == playerInHandData).FirstOrDefault(x => !x.IsFolded);
                                action.IsDynamicallyProcessed = true;
                            }
                        }

                        // After the street, each player's first and last actions on it are marked.
                        // Preflop, the first action's stamp becomes the player's
                        // PreflopActionFacing; on the flop, it gives the player's flop position
                        // flags.
                        foreach (string player in playersWhoActedOnStreet)
                        {
                            street.Actions.Last(a => a.Nickname == player).IsLastPlayersActionOnStreet = true;
                            ActionInHand firstAction = street.Actions.First(a => a.Nickname == player);
                            firstAction.IsFirstPlayersActionOnStreet = true;
                            if (street.Street == Streets.Preflop)
                                FindPlayer(player).PreflopActionFacing = firstAction.PreviousActionStamp.ActionStampToPreflopActionFacing();

                            if (street.Street != Streets.Flop) 
                                continue;
                            PlayerInHand p = FindPlayer(player);
                            p.IsInPositionFlop = firstAction.IsInPositionToPlayersLeft;
                            p.IsOutOfPositionFlop = firstAction.IsOutOfPositionToPlayersLeft;
                        }
                        
                        if (previousNonFoldAction != null)
                            previousNonFoldAction.IsLastNotFoldActionOnStreet = true;
                        
                        // Rake is estimated from the running pot and this street's money and taken
                        // off before the next street starts. Street bets then return to zero so
                        // the next street's calls start from nothing.
                        potSum -= HasRake ? RakeHelper.GetRakeApprox(potSum, mustBetInPot) : 0;
                        mustBetInPot = 0;
                        
                        foreach (var p in curPlayerDataDict)
                            p.Value.BetAmount = 0;
                    }

                    // When every preflop action is a fold, the player left with the blind is
                    // counted as active too.
                    if (street.Street == Streets.Preflop && street.Actions.All(x => x.Type == ActionTypes.Fold))
                        street.ActivePlayersCount++;
                }

                // Only players still in the hand can have an uncalled part. Other players are
                // compared on their total bets, folded ones included.
                List<PlayerInHand> allinPlayers = curPlayerDataDict.Values.Select(x => x.Player).ToList();
                foreach (PlayerInHand player in allinPlayers)
                {
                    // The uncalled part of a bet is what exceeds the largest bet of any other
                    // player. For example, bets of 100 and 60 return 40.
                    player.UncalledBet = Math.Max(0, (GetTotalBetInHand(player) - Players.Where(x => x != player).Max(GetTotalBetInHand))).RoundDeviation();
                    player.ReturnedBet = player.UncalledBet;
                    if (player.UncalledBet.IsAlmostZero())
                        continue;

                    // In these rooms and formats the winnings are reduced by the returned bet, and
                    // only when they are larger than it. One format does this only when the parse
                    // says winnings include the returned bet and the hand is older than a fixed
                    // cutoff.
                    if ((IsLive && Room == Rooms.PokerMaster) || HhFormatRoom == Rooms.PartyPoker
                        || (HhFormatRoom == Rooms.IPoker && ParseResult.PotWonIncludesReturnedBet.Value
                            && ParseResult.DatePlayed <= new DateTime(2017, 12, 04, 12, 0, 0))
                        || HhFormatRoom == Rooms.Winamax
                        || (HhFormatRoom == Rooms.Pacific && !SomebodyDidVip && !IsAutoAllinAfterBlinds && player.Position == Positions.BB))
                    {
                        if (player.PotWonAtSd.IsGreater(player.UncalledBet))
                            player.PotWonAtSd -= player.UncalledBet;
                    }
                }
                
                // Remaining players get dynamic stacks in big blinds. The effective stack is taken
                // against the largest other remaining player, or is the player's own stack when
                // alone. The effective stack against the hero is null once the hero has folded.
                foreach (CurrentActionData playerData in curPlayerDataDict.Values)
                {
                    playerData.Player.StacksizeInBBDynamic = (playerData.Player.StacksizeDynamic/BBAmount).RoundDeviation();
                    playerData.Player.EffStacksizeInBBDynamic = curPlayerDataDict.Values.Count > 1
                        ? (Math.Min(playerData.InitialStacksizeOnStreet, curPlayerDataDict.Values.Where(x => x.Player.Nickname != 
                        playerData.Player.Nickname).Max(x => x.InitialStacksizeOnStreet))/ BBAmount).RoundDeviation()
                        : (playerData.InitialStacksizeOnStreet / BBAmount).RoundDeviation();
                    if (HasHero && !playerData.Player.IsHero)
                        playerData.Player.EffStacksizeVsHeroInBBDynamic = !HeroPlayer.IsFolded ? (Math.Min(playerData.InitialStacksizeOnStreet , curPlayerDataDict[HeroPlayer.Nickname].InitialStacksizeOnStreet) / BBAmount).RoundDeviation() : (double?)null;
                }
                    
                PlayersLeftCount = curPlayerDataDict.Count;

                // When everyone folded preflop with real actions present, the big blind gets back
                // the amount over the small blind, for example 1 - 0.5 = 0.5, or nothing if
                // someone posted the big blind out of queue. With a straddle, the straddle's
                // excess over the big blind is returned instead.
                if (!SomebodyDidVip && !IsAutoAllinAfterBlinds)
                {
                    if (!HasStraddle)
                    {
                        PlayerOnBB.UncalledBet = SomebodyPostedBbOutOfQueue ? 0 : (BBAmount - SBAmount);
                        PlayerOnBB.PreflopActionFacing = PreflopActionFacing.AllFoldedToBB;
                        PlayerOnBB.LastActionStreet = Streets.Preflop;

                        // In one room the big blind's winnings are set to their own blind plus
                        // every out-of-queue blind posted by others.
                        if (Room == Rooms.Pacific)
                            PlayerOnBB.PotWonAtSd = PlayerOnBB.PostedBigBlindAmount + Players.NotEqual(PlayerOnBB).Count(x => x.PostedBigBlindOutOfQueue) * BBAmount 
                                                    + Players.NotEqual(PlayerOnBB).Count(x => x.PostedSmallBlindOutOfQueue) * SBAmount;
                    }
                    else
                    {
                        PlayerOnStraddle.UncalledBet = Straddle - BBAmount;
                        PlayerOnStraddle.PreflopActionFacing = PreflopActionFacing.AllFoldedToStraddle;
                        PlayerOnStraddle.LastActionStreet = Streets.Preflop;
                    }
                }

                // End stack is start minus the money that stayed in plus winnings. For example,
                // 100 with 30 invested, 10 of it uncalled, and 50 won gives 130. One room with an
                // auto all-in leaves out the uncalled part.
                foreach (PlayerInHand p in Players)
                {
                    if (Room == Rooms.Pacific && IsAutoAllinAfterBlinds)
                        p.StacksizeOnHandsEnd = (p.InitialStacksize - p.InvestmentInHand + p.PotWonAtSd).Rounded(2);
                    else
                        p.StacksizeOnHandsEnd = (p.InitialStacksize - (p.InvestmentInHand - p.UncalledBet) + p.PotWonAtSd).Rounded(2);

                    if (IsTourney)
                    {
                        p.EstimatedInitialStackInNextHand = p.StacksizeOnHandsEnd;
                    }
                    else 
                    {
                        // Cash players are expected to top up to a target, the cap or the nearest
                        // stack-strategy size. With target 100: busting gives 100, starting at 80
                        // and ending at 60 keeps 60, and starting at 100 and ending at 60 gives
                        // 100. Ending at or above the target keeps the end stack.
                        double mustReplenishTo = IsCap ? CapAmount : GetNearestStackStrategyStacksize(p.InitialStacksize);
                        if (p.StacksizeOnHandsEnd.IsAlmostZero())
                            p.EstimatedInitialStackInNextHand = mustReplenishTo;
                        else if (p.InitialStacksize < mustReplenishTo)
                            p.EstimatedInitialStackInNextHand = p.StacksizeOnHandsEnd;
                        else if (p.StacksizeOnHandsEnd >= mustReplenishTo)
                            p.EstimatedInitialStackInNextHand = p.StacksizeOnHandsEnd;
                        else if (p.StacksizeOnHandsEnd < mustReplenishTo)
                            p.EstimatedInitialStackInNextHand = mustReplenishTo;
                    }

                    p.EstimatedInitialStackInNextHandInBB = (p.EstimatedInitialStackInNextHand / BBAmount).RoundDeviation();
                    p.EstimatedInitialStackInNextHandInM = (p.EstimatedInitialStackInNextHand / M).RoundDeviation();

                    // A player is a winner only when the end stack is strictly larger than the
                    // start.
                    p.IsWinner = p.InitialStacksize < p.StacksizeOnHandsEnd;
                    p.IsReg = DicNickname_IsReg[p.Nickname];
                    if (!p.IsReg)
                    {
                        if (p.Position == Positions.BB)
                            IsFishOnBb = true;
                        else if (p.Position == Positions.SB)
                            IsFishOnSb = true;
                    }
                    if (HasHero && !p.IsHero)
                    {
                        p.IsInPositionToHero = p.Position.IsInPosition(HeroPosition, ActivePlayersCount, HasStraddle);
                        p.IsInPosistionToHeroPreflop = p.Position.IsInPositionPreflop(HeroPosition, HasStraddle);
                        // Effective stack against the hero is the smaller starting stack minus the
                        // ante.
                        p.EffInitialStackVsHero = (Math.Min(HeroPlayer.InitialStacksize, p.InitialStacksize) - Ante).RoundDeviation();
                        p.EffInitialStackVsHeroInBB = (p.EffInitialStackVsHero / BBAmount).RoundDeviation();
                        p.EffInitialStackVsHeroInM = (p.EffInitialStackVsHero / M).RoundDeviation();
                    }
                }

                // In tournaments only players with chips left or a rebuy stay for the next hand.
                EstimatedActivePlayersCountInNextHand = IsTourney ? Players.Count(x => x.StacksizeOnHandsEnd > 0 || x.TournamentInfo.DidRebuy) : Players.Count;
                    
                double totalInvestmentSum = 0,  totalPotWinSum = 0;
                int playersAllIn = 0;
                Streets lastAllinStreet = Streets.Preflop;
                
                foreach (PlayerInHand p in Players)
                {
                    // Next-hand positions are shifted from this hand only when nobody leaves.
                    // Otherwise tournament hands work them out again from the survivors below.
                    if (EstimatedActivePlayersCountInNextHand == Players.Count)
                        p.EstimatedPositionInNextHand = p.Position.GetNextPosition(EstimatedActivePlayersCountInNextHand, HasStraddle);

                    // Effective starting stack against the largest other player, minus the ante.
                    p.EffInitialStacksize = (Math.Min(p.InitialStacksize, Players.Where(x => x != p).Max(x => x.InitialStacksize)) -Ante).RoundDeviation();
                    p.EffInitialStacksizeInBB = (p.EffInitialStacksize / BBAmount).RoundDeviation();
                    p.EffInitialStacksizeInM = (p.EffInitialStacksize / M).RoundDeviation();

                    // The big blind gets no value here. Other players are compared with every
                    // player in a different position.
                    if (p.Position != Positions.BB)
                    {
                        p.EffStackAmongNextPlayers = (Math.Min(p.InitialStacksize, Players.Where(x => x.Position != p.Position).Max(x => x.InitialStacksize)) -Ante).RoundDeviation();
                        p.EffStackAmongNextPlayersInBB = (p.EffStackAmongNextPlayers / BBAmount).RoundDeviation();
                        p.EffStackAmongNextPlayersInM = (p.EffStackAmongNextPlayers / M).RoundDeviation();
                    }

                    // The smaller of the player's next-hand estimate and the largest other
                    // estimate, minus the ante. This sum is not rounded, unlike the values next to
                    // it.
                    p.EstimatedEffInitialStackInNextHand = Math.Min(p.EstimatedInitialStackInNextHand, Players.NotEqual(p).Max(x => x.EstimatedInitialStackInNextHand)) - Ante;
                    // The BB and M values here come from the effective stack computed just above.
                    p.EstimatedEffInitialStackInNextHandInBB = (p.EstimatedEffInitialStackInNextHand / BBAmount).RoundDeviation();
                    p.EstimatedEffInitialStackInNextHandInM = (p.EstimatedEffInitialStackInNextHand / M).RoundDeviation();
                    
                    // These totals give the rake fallback, investment minus winnings, when the
                    // parse does not report rake.
                    totalPotWinSum += p.PotWonAtSd;
                    totalInvestmentSum += p.InvestmentInHand - p.UncalledBet;
                    
                    // Counts non-folded players who never went all-in, stopping once more than one
                    // is found, and tracks the latest all-in street among the others. If exactly
                    // one such player is found, that player later gets this street as AllinStreet.
                    if (!p.IsFolded && playersAllIn <= 1)
                    {
                        if (!p.AllinStreet.HasValue)
                            playersAllIn ++;
                        else if (p.AllinStreet.Value > lastAllinStreet)
                        {
                            lastAllinStreet = p.AllinStreet.Value;
                        }
                    }
                }

                // Rake reported by the parse is used when present; otherwise total net investment
                // minus total winnings.
                double rake = ParseResult?.Rake ?? (totalInvestmentSum - totalPotWinSum);
                
                // When tournament players bust, next-hand positions are counted again among
                // survivors, using the same bit encoding with the big blind two seats after the
                // button, or one in heads-up, wrapping around.
                if (EstimatedActivePlayersCountInNextHand != Players.Count && IsTourney && !IsDynamic)
                {
                    List<PlayerInHand> playersLeft = Players.Where(x => x.StacksizeOnHandsEnd > 0 || x.TournamentInfo.DidRebuy).ToList();

                    if (EstimatedActivePlayersCountInNextHand >= 2)
                    {
                        PlayerInHand btnPlayer = playersLeft.FirstOrDefault(x => x.IsDealer) ?? FindPlayer(Players.FirstOrDefault(x => x.Position == Positions.BTN)?.Nickname);
                        btnPlayer.EstimatedPositionInNextHand = EstimatedActivePlayersCountInNextHand == 2 ? Positions.SB : Positions.BTN;
                        int indexOfBtn = playersLeft.IndexOf(btnPlayer) + (EstimatedActivePlayersCountInNextHand == 2 ? 1 : 2);
                        if (indexOfBtn >= playersLeft.Count)
                            indexOfBtn -= playersLeft.Count;
                        
                        for (int index = 0; index < playersLeft.Count; index++)
                            playersLeft[index].EstimatedPositionInNextHand = (Positions)(indexOfBtn-index >= 0 ? 1<<indexOfBtn-index : 1<<playersLeft.Count + indexOfBtn-index);

                    }
                    
                    if (!TournamentInfo.IsShootout)
                    {
                        // Busted players who have no place yet get places after the survivors,
                        // largest starting stack first. With 3 survivors and 2 busted, the larger
                        // starting stack takes 4th and the other 5th. Missing prizes come from the
                        // prize percentage for that place times TableSize times the buy-in without
                        // bounty.
                        var zeroStackWithoutRebuy = Players.Where(x => x.StacksizeOnHandsEnd.IsAlmostZero() && x.TournamentInfo.Place == 0).ToList();
                        if (zeroStackWithoutRebuy.Count > 0)
                        {
                            if (zeroStackWithoutRebuy.Count > 1)
                                zeroStackWithoutRebuy.SortBy(x => -x.InitialStacksize);

                            for (int index = 0; index < zeroStackWithoutRebuy.Count; index ++)
                            {
                                int newPlace = playersLeft.Count + index + 1;
                                PlayerInHand player = zeroStackWithoutRebuy[index];
                                player.TournamentInfo.Place = newPlace;

                                if (player.TournamentInfo.Prize.IsAlmostZero())
                                    player.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room,
                                                                       TournamentInfo, newPlace) * TableSize * TournamentInfo.BuyInWithoutBounty).Rounded(2);
                                
                                player.TournamentInfo.LeftTournament = true;
                                // The player placed second collects the tournament bounty.
                                if (newPlace == 2 && TournamentInfo.HasBounty)
                                    player.TournamentInfo.Bounty += TournamentInfo.Bounty.Value;
                            }
                        }

                        // A lone survivor takes first place, the bounty and, if missing, the
                        // first-place prize.
                        if (playersLeft.Count == 1)
                        {
                            PlayerInHand winner = playersLeft[0];
                            winner.TournamentInfo.Place = 1;
                            if (TournamentInfo.HasBounty)
                                winner.TournamentInfo.Bounty += TournamentInfo.Bounty.Value;

                            if (winner.TournamentInfo.Prize.IsAlmostZero())
                                winner.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, 1) * TableSize * TournamentInfo.BuyInWithoutBounty).RoundDeviation();

                            winner.TournamentInfo.LeftTournament = true;
                        }
                    }
                }

                var allActionsInHand = StreetDatas.SelectMany(x => x.Actions).ToList();
                // Each action gets the next action by a VPIPed villain, searched in the flat list
                // of all actions across streets.
                foreach (ActionInHand action in allActionsInHand)
                    action.NextVpipedVillainsAction = GetNextVpipedVillainsAction(action, allActionsInHand);

                HasShowDown = PlayersLeftCount > 1;
                
                int goneAllinCount = 0;
                double effectiveInvestment = 0;
                foreach (PlayerInHand player in Players)
                {
                    // Next-hand preflop position is compared by plain enum order, while the
                    // postflop check also uses the estimated player count and the straddle.
                    player.IsInPositionToHeroInNextHand = player.EstimatedPositionInNextHand.IsInPosition(HerosPositionInNextHand,
                        EstimatedActivePlayersCountInNextHand, HasStraddle);
                    player.IsInPosistionToHeroPreflopNextHand = player.EstimatedPositionInNextHand < HerosPositionInNextHand;
                    player.WentToSd = HasShowDown && !player.FoldedBeforeShowdown;
                    // In one room a player counts as going to showdown only after VPIPing, or
                    // after posting the big blind when nobody open-raised.
                    if (Room == Rooms.PokerMaster && player.WentToSd)
                        player.WentToSd = player.DidVpip || ((player.PostedBigBlindFirst || player.PostedBigBlindOutOfQueue) && !wasOpenRaise);

                    // Negative winnings throw here, and the catch below wraps them in
                    // HandProcessingException.
                    if (player.PotWonAtSd.IsLessZero())
                        throw new Helpers.InvalidHandDataException($"Player {player.Nickname} won at showdown negative pot = {player.PotWonAtSd}", null);
                    
                    FinalPotSizeInBB += player.PotWonAtSd/BBAmount;
                    FinalPotSize += player.PotWonAtSd;

                    // Players ending with less than 0.001 are counted as busted for the next-hand
                    // player count.
                    if (player.StacksizeOnHandsEnd < 0.001)
                        goneAllinCount++;

                    if (HasRake)
                    {
                        // Each player's rake is their share of the total winnings. For example,
                        // winning 60 of 60 with rake 3 pays all 3. With no winnings at all, nobody
                        // pays.
                        player.RakePaid = totalPotWinSum.IsAlmostZero() ? 0 : (player.PotWonAtSd/totalPotWinSum *rake).RoundDeviation();
                        Rake += player.RakePaid;
                    }

                    // For one format AmountWonInHand is set only when a Converter exists or in one
                    // room. The two room-specific rules cover auto all-ins and a walk to the big
                    // blind, which is credited the small blind.
                    if (HhFormatRoom != Rooms.WinningPokerNetwork || Converter != null || Room == Rooms.PokerMaster)
                        player.AmountWonInHand = Room == Rooms.Pacific && IsAutoAllinAfterBlinds
                                                 ? (player.PotWonAtSd - player.InvestmentInHand).RoundDeviation()
                                                 : Room == Rooms.Pacific && !SomebodyDidVip && player.Position == Positions.BB 
                                                   ? SBAmount
                                                   : (player.PotWonAtSd - (player.InvestmentInHand - player.ReturnedBet)).RoundDeviation(); 

                    effectiveInvestment += player.EffInvestmentInHand;
                        
                    // A single survivor who never went all-in is given the latest all-in street
                    // among the others.
                    if (playersAllIn == 1 && player.AllinStreet == null)
                        player.AllinStreet = lastAllinStreet;
                    
                    // Dynamic hands skip the action-row summaries, which are built from the full
                    // per-street stamps.
                    if (IsDynamic)
                        continue;
                        
                    player.PreflopActionRow = player.GetActionStamp(Streets.Preflop).ToPreflopActionRow();
                    player.FlopActionRow = player.GetActionStamp(Streets.Flop).ToPostflopActionRow();
                    player.TurnActionRow = player.GetActionStamp(Streets.Turn).ToPostflopActionRow();
                    player.RiverActionRow = player.GetActionStamp(Streets.River).ToPostflopActionRow();
                }

                FinalPotSizeInBB = FinalPotSizeInBB.RoundDeviation();
                FinalPotSize = FinalPotSize.RoundDeviation();

                EstimatedPlayersCountInNextHand = IsTourney ? Players.Count - goneAllinCount : Players.Count;
                
                // For each other player who put money in, hero's rake-reduced investment times
                // that player's share of the final pot, minus the player's rake-reduced investment
                // times hero's share. With no rake, both investing 50 and the player winning all
                // 100 gives 50.
                if (!IsDynamic && HeroPlayerByConfig != null && HeroPlayerByConfig.InvestmentInHand > 0)
                {
                    foreach (PlayerInHand player in Players)
                    {
                        if (player.IsHero || player.InvestmentInHand <= 0)
                            continue;
                        
                        player.AmountWonFromHero = ((HeroPlayerByConfig.EffInvestmentInHand - Rake*HeroPlayerByConfig.EffInvestmentInHand/effectiveInvestment)*player.PotWonAtSd/FinalPotSize - (player.EffInvestmentInHand-Rake*player.EffInvestmentInHand/effectiveInvestment)*HeroPlayerByConfig.PotWonAtSd/FinalPotSize).Rounded(2);
                    }
                }
                
                if (!IsDynamic)
                {
                    // Equity is compared only at showdown when someone went all-in before the
                    // river. Streets without actions then show the final pot.
                    HasAllinComparison = HasShowDown && Players.Any(x => x.AllinStreet.HasValue && x.AllinStreet.Value != Streets.River);
                    if (HasAllinComparison)
                    {
                        foreach (StreetData streetWithoutActions in StreetDatas.Where(x => x.Actions.Count == 0 && x.Street != Streets.Preflop))
                        {
                            streetWithoutActions.InitialPot = FinalPotSize;
                            streetWithoutActions.InitialPotInBB = FinalPotSizeInBB;
                        }

                        var playersForSd = Players.Where(x => x.WentToSd).ToList();
                        // Side pots and equity are built only when every showdown player's cards
                        // are known.
                        if (playersForSd.All(x => x.IsCardsKnown))
                        {
                            var sidePots = new List<SidePotData>();
                            // Each player adds a big blind for an out-of-queue big blind, or else
                            // a small blind for an out-of-queue small blind.
                            var postedBlindsOutOfQueue = Players.Sum(x => x.PostedBigBlindOutOfQueue ? BBAmount : x.PostedSmallBlindOutOfQueue ? SBAmount : 0);
                            foreach (PlayerInHand player in playersForSd)
                            {
                                // Each player's maximum winnable pot is the sum of every bet
                                // limited to their own, with the antes posted for the table, less
                                // dead out-of-queue blinds and their rake share.
                                double potSize = Players.Sum(p => Math.Min(GetTotalBetInHand(player), GetTotalBetInHand(p)) + AntePostedForTable(p)).RoundDeviation() - postedBlindsOutOfQueue;
                                if (HasRake)
                                {
                                    // The player's rake share of this pot is dropped below 0.01,
                                    // otherwise rounded to two decimals.
                                    double p = (Rake * potSize / FinalPotSize).RoundDeviation();
                                    p = p < 0.01 ? 0 : Math.Round(p, 2);
                                    potSize -= p;
                                }
                                player.MaxPotToWin = potSize;
                            }

                            // Side pots are built from the smallest reachable pot up. With 30, 80
                            // and 80: first a pot of 30 for A. Then 50 more, with B joining both
                            // pots. C adds nothing, so C joins each pot while the running total
                            // stays within 0.01 of 80, ending with 30 for A, B, C and 50 for B, C.
                            playersForSd.SortBy(x => x.MaxPotToWin);
        
                            foreach (PlayerInHand player in playersForSd)
                            {
                                double differenceBetweenRisk = (player.MaxPotToWin - sidePots.Sum(x => x.PotSize)).RoundDeviation();
                                if (differenceBetweenRisk > 0.01)
                                {
                                    sidePots.Add(new SidePotData{PotSize = differenceBetweenRisk, Pretenders = new List<string>()});
                                    sidePots.ForEach(x => x.Pretenders.Add(player.Nickname));
                                }
                                else
                                {
                                    double potSize = 0;
                                    foreach (SidePotData sidePot in sidePots)
                                    {
                                        potSize += sidePot.PotSize;
                                        if (player.MaxPotToWin > potSize || Math.Abs(potSize - player.MaxPotToWin) < 0.01)
                                            sidePot.Pretenders.Add(player.Nickname);
                                        else
                                            break;
                                    }
                                }
                            }

                            foreach (var pot in sidePots)
                            {
                                // Each pot's board stops at the earliest all-in street among its
                                // contenders. A value of zero means no board, and contenders with
                                // no all-in street are ignored.
                                int lastStreetInActionInt = pot.Pretenders.Select(x => (Streets?)FindPlayer(x).AllinStreet).Where(x => x.HasValue).MinOrDefault(x => (int)x.Value);
                                pot.Board = lastStreetInActionInt == 0 ? null : Board.Substring(0, lastStreetInActionInt * 2);
                                pot.BoardCards = pot.Board?.ReadCards();
                            }

                            // Equity comes from the Omaha or Hold'em calculator, using pocket
                            // cards and the side pots with their boards.
                            var allinEvResult = IsOmaha
                                ? AllinEvHelperNew.CalculateAllinEvOmaha(playersForSd.Select(x => new AllinEvPlayerData {Nickname = x.Nickname, Cards = x.PocketCards}).ToList(), sidePots)
                                : AllinEvHelperNew.CalculateAllinEvHoldem(playersForSd.Select(x => new AllinEvPlayerData {Nickname = x.Nickname, Cards = x.PocketCards}).ToList(), sidePots);

                            // Only players all-in before the river get equity. The difference is
                            // equity minus the amount actually won at showdown.
                            foreach (var player in playersForSd.Where(x => x.AllinStreet.HasValue && x.AllinStreet.Value != Streets.River))
                            {
                                AllinEvPlayerData d = allinEvResult.First(x => x.Nickname == player.Nickname);
                                player.AllInEvInHand = d.AllinEv;
                                player.AllInEvDiff = d.AllinEv - player.PotWonAtSd;
                                player.WinAllInChance = d.WinChance;
                            }
                        }
                    }
                }
            }
            catch (LoadingBaseStatsException)
            {
                // Errors from loading base stats pass through unchanged and are neither wrapped
                // nor logged here.
                throw;
            }
            catch (Exception e) 
            {
                // Every other failure is wrapped with this hand, logged as a warning through
                // LogExceptionUnique and rethrown. IsProcessed stays set.
                var exc = new HandProcessingException(this, e);
                Logger.Main.LogExceptionUnique("in Process", exc, null, Gurock.SmartInspect.Level.Warning);
                throw exc;
            }
            
            return this;
        }
    }
}
