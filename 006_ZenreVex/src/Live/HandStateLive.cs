/*
 * Rebuilds the live state of one poker hand from a stream of hand frames and can convert it to and
 * from a finished Hand. HandleHandFrame drives the flow: it syncs the players with each frame,
 * waits until blinds and antes are posted, then calls ExtractLiveAction again and again. Each
 * extracted deal, action, shown cards or summary is applied through the Handle methods to the
 * street, board, player and pot states. ExtractLiveAction infers a player's action by listing the
 * legal actions and narrowing them against what the frame shows. CompareOrThrow checks that two
 * states agree, field by field.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Live
{
    /// <summary>
    /// State of the hand at the current moment
    /// </summary>
    public class HandStateLive
    {
        public HandInfo Info;
        public PlayersStatesSetLive PlayersStatesSet;
        /// <summary>
        /// Stays null after FromInitialHandFrame until the first frame in which blinds and antes
        /// are posted; HandleAction relies on it being set by then.
        /// </summary>
        public PotStateLive PotState;
        public BoardStateLive BoardState = new BoardStateLive();
        /// <summary>
        /// Changed only by HandleDeal during live play; deals, showdown and action checks all read
        /// this to decide what to extract next.
        /// </summary>
        public Streets Street;

        /// <summary>
        /// Null until blinds and antes are posted; HandleHandFrame then seeds it with a single
        /// preflop entry.
        /// </summary>
        public StreetStatesSet StreetStatesSet;

        /// <summary>
        /// Whether the player may check at the current moment
        /// </summary>
        public bool IsCheckPossible(PlayerInfo player)
        {
            // Postflop, checking is legal exactly when betting is, which means nobody has chips in
            // front yet.
            if (Street != Streets.Preflop)
            {
                return IsBetPossible;
            }

            // Preflop, without a straddle, only a player who posted the big blind (in turn or out
            // of turn) can have the option to check.
            var hasPlayerPostedBlind = 
                player.PostedBigBlind || player.PostedBigBlindOutOfQueue;
            // With a straddle, only the straddler may check, and this holds whether or not they
            // also posted a big blind.
            if (Info.HasStraddle)
            {
                if (!player.PostedStraddle)
                {
                    return false;
                }

                hasPlayerPostedBlind = true;
            }

            // Checking is still refused if any player has put in more than Info.MaxBlindAmount;
            // for example, a bet of 6 against a maximum blind of 2 means someone raised.
            return hasPlayerPostedBlind ? PlayersStatesSet.EnumeratePlayerStates.All(IsBetAmountLessEqualToMaxSuspectedBlindAmount) : false;
        }


        /// <summary>
        /// IsAlmostZero is used so that tiny floating-point leftovers in BetAmount do not block a
        /// bet.
        /// </summary>
        public bool IsBetPossible => Street != Streets.Preflop && 
            PlayersStatesSet.EnumeratePlayerStates.All(x => x.BetAmount.IsAlmostZero());

        /// <summary>
        /// Keeps the received frames; CurrentFrame is where a possible actions set from an
        /// extraction result gets stored.
        /// </summary>
        public HandStateFramesSet FramesSet = new HandStateFramesSet();
        /// <summary>
        /// Only ever set from false to true during live play (see the end of HandleHandFrame), so a
        /// later incomplete frame cannot undo completion.
        /// </summary>
        public bool IsHandCompleted;

        /// <summary>
        /// Leaves Street, PotState and StreetStatesSet unset; HandleHandFrame fills in the last two
        /// once posting is complete.
        /// </summary>
        public static HandStateLive FromInitialHandFrame(HandFrame handFrame, Session log = null)
        {
            return new HandStateLive
            {
                Info = handFrame.HandInfo.Clone(),
                PlayersStatesSet = PlayersStatesSetLive.FromInitialHandFrame(handFrame),
                Log = log
            };
        }

        /// <summary>
        /// Optional; every logging call uses ?. so a null session turns logging off.
        /// </summary>
        public Session Log;

        public void HandleHandFrame(HandFrame handFrame)
        {
            if (handFrame == null)
            {
                throw new ArgumentNullException(nameof(handFrame));
            }

            // Player states with no matching nickname in the new frame are removed before
            // positions are recomputed.
            if (IsAnyPlayerLeft(handFrame))
            {
                PlayersStatesSet.RemoveLeftPlayers(handFrame);
            }

            // Positions are recalculated on every frame, and the dealer seat may be null.
            PlayersStatesSet.FillPositions(handFrame.Dealer?.Player.SeatNmb, handFrame.HandInfo.HasStraddle, handFrame.HandInfo.TableSize);
            FramesSet.HandleReceivedFrame(handFrame);

            // Until every blind and ante is reflected in the stacks, no actions are extracted, and
            // the street and pot states are not created.
            if (!IsBlindsAndAntesPosted())
            {
                return;
            }

            var extractedCount = 0;
            if (this.StreetStatesSet == null)
            {
                this.StreetStatesSet = new StreetStatesSet { StreetActionsSets = { new StreetState { Street = Streets.Preflop } } };
            }

            if (PotState == null)
            {
                PotState = PotStateLive.FromHandFrame(handFrame);
            }

            ExtractLiveActionResult result;
            // Several events can happen between two frames, so extraction repeats until
            // ExtractLiveAction finds nothing new.
            while ((result = ExtractLiveAction(handFrame)) != null)
            {
                extractedCount++;
                // A frame that never stops producing events would otherwise loop forever; more
                // than 20 extractions is treated as bad data.
                if (extractedCount > 20)
                {
                    throw new InvalidHandLiveDataException("ExtractedActions between frames limit reached");
                }

                if (result.DealLive != null)
                {
                    HandleDeal(result.DealLive);
                }

                if (result.ActionLive != null)
                {
                    HandleAction(result.ActionLive);
                }

                if (result.ShowedCardsLive?.Count > 0)
                {
                    result.ShowedCardsLive.ForEach(HandleShowedCards);
                }

                if (result.SummaryLive != null)
                {
                    HandleSummary(result.SummaryLive);
                }

                if (result.PossibleActionsSet != null)
                {
                    FramesSet.CurrentFrame.ExtractedPossibleActions = result.PossibleActionsSet;
                    break;
                }

                // Summary extraction reads PotWon and ReturnedBet from the same frame each time,
                // so it would return the same summary again; stopping here avoids that.
                if (result.ShowedCardsLive?.Count > 0 || result.SummaryLive != null)
                {
                    break;
                }
            }

            IsHandCompleted = IsHandCompleted || handFrame.IsCompleted;
        }

        private bool IsAnyPlayerLeft(HandFrame handFrame)
        {
            // A player counts as having left when the frame has no player frame with that player's
            // nickname.
            return PlayersStatesSet.EnumeratePlayerStates.Any(x => handFrame.FindPlayerFrame(x.PlayerInfo.Nickname) == null);
        }

        private bool IsBlindsAndAntesPosted()
        {
            // With antes, every stack must have dropped by at least the ante; for example, an
            // initial stack of 100 with an ante of 1 must now be 99 or less.
            return PlayersStatesSet.IsBlindsAndPositionsFilled() &&
                (!Info.HasAnte || PlayersStatesSet.EnumeratePlayerStates.All(DoesPlayerHaveEnoughBalance));
        }

        /// <summary>
        /// Holds one extraction step; a showdown step can carry both shown cards and a summary at
        /// once.
        /// </summary>
        public class ExtractLiveActionResult
        {
            public PossibleHandActionsSet PossibleActionsSet;

            public JalriVo.ActionLive ActionLive;
            public DealLive DealLive;
            public List<ShowedCardsLive> ShowedCardsLive;
            public SummaryLive SummaryLive;
        }

        /// <summary>
        /// Extracts available live action or null
        /// </summary>
        public ExtractLiveActionResult ExtractLiveAction(HandFrame handFrame)
        {
            // Events are checked in priority order: a pending deal first, then showdown output,
            // then the next player's action.
            if (IsDealPending())
            {
                var deal = ExtractNextDeal(handFrame); 
                // Null means the frame has not yet reached the next street, so nothing can be
                // extracted until a later frame.
                if (deal == null)
                {
                    return null;
                }
                
                return new ExtractLiveActionResult
                {
                    DealLive = deal
                };
            }

            // At showdown, null is returned when the frame shows no new cards and no winners or
            // returned bets.
            if (IsShowdown())
            {
                ExtractLiveActionResult ret = null;
                var showedCardsLive = ExtractShowedCardsLive(handFrame).ToList();
                if (showedCardsLive.Count > 0)
                {
                    ret = new ExtractLiveActionResult
                    {
                        ShowedCardsLive = showedCardsLive
                    };
                }

                var summaryLive = ExtractSummaryLive(handFrame);
                if (summaryLive != null && summaryLive.SummaryPlayerInfos.Count > 0)
                {
                    if (ret == null)
                    {
                        ret = new ExtractLiveActionResult();
                    }

                    ret.SummaryLive = summaryLive;
                }

                return ret;
            }

            var readyToPlayer = PlayersStatesSet.FindNextPlayerStateToAct();
            //No player to act
            if (readyToPlayer == null)
            {
                return null;
            }

            // Player has not acted yet
            if (!IsReadyToPlayerStackChanged(readyToPlayer.SeatNmb, handFrame))
            {
                return null;
            }

            // Arrange the set of actions for this player
            var possibleActionsSet = ArrangeActionsByAvailabilityForPlayer(readyToPlayer);
            // The lenient narrowing runs first; the strict one is tried only if more than one
            // candidate is left, and an ambiguous result is treated as invalid data.
            possibleActionsSet.Shrink(readyToPlayer, handFrame, Street, this);
            if (!possibleActionsSet.IsDefined)
            {
                possibleActionsSet.ShrinkStrict(readyToPlayer, handFrame, Street, this);
                if (!possibleActionsSet.IsDefined)
                {
                    throw new InvalidHandLiveDataException("Failed to shrink possible actions set");
                }
            }

            // Align the last action of the player frame with the defined action
            var lastPlayerActor = handFrame.GetPlayerFrame(readyToPlayer.PlayerInfo.Nickname);
            var action = possibleActionsSet.GetDefinedAction();
            // The frame's last action is overwritten with the inferred type, so the frame agrees
            // with the action about to be applied to the player state.
            if (lastPlayerActor.LastAction.ActionType != action.Type.Value.ToActionTypes())
            {
                lastPlayerActor.LastAction = new LiveActionType(action.Type.Value.ToActionTypes());
            }

            return new ExtractLiveActionResult
            {
                ActionLive = action
            };
        }

        /// <summary>
        /// Arrange all actions which are possible for a particular player
        /// </summary>
        private PossibleHandActionsSet ArrangeActionsByAvailabilityForPlayer(PlayerStateLive readyToPlayer)
        {
            // Fold is always offered, even when check is also legal.
            var possibleActionsSet = new PossibleHandActionsSet();

            // 1. Check
            if (IsCheckPossible(readyToPlayer.PlayerInfo))
            {
                possibleActionsSet.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Check,
                    AmountOnRange = Range.FromPoint(0),
                    AmountToRange = Range.FromPoint(readyToPlayer.BetAmount),
                    PlayerInfo = readyToPlayer.PlayerInfo
                });
            }

            // 2. Fold
            possibleActionsSet.AddPossibleAction(new PossibleHandAction
            {
                Type = ActionTypes.Fold,
                AmountOnRange = Range.FromPoint(0),
                AmountToRange = Range.FromPoint(readyToPlayer.BetAmount),
                PlayerInfo = readyToPlayer.PlayerInfo
            });

            // When nobody has bet yet on a postflop street, only check, fold and bet are possible,
            // so call and raise are skipped.
            if (IsBetPossible)
            {
                // 3. Bet
                possibleActionsSet.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Bet,
                    AmountToRange = new Range(
                    Math.Min(readyToPlayer.Stacksize, Info.MinBet), readyToPlayer.Stacksize),
                    AmountOnRange = new Range(
                        Math.Min(readyToPlayer.Stacksize, Info.MinBet), readyToPlayer.Stacksize),
                    PlayerInfo = readyToPlayer.PlayerInfo
                });

                return possibleActionsSet;
            }

            // The call is measured against the highest bet among the other players.
            var maxBetAmount = PlayersStatesSet.PlayerStatesExcept(readyToPlayer).Max(x => x.BetAmount);
            // For example, others at 6, own bet 2 and stack 10 give a call of 4, bringing the
            // player to 6; a stack of 3 would cap the call at 3.
            var callAmount = Math.Min(readyToPlayer.Stacksize, maxBetAmount - readyToPlayer.BetAmount);

            // 3. Call
            if (!callAmount.IsAlmostZero())
            {
                possibleActionsSet.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Call,
                    AmountOnRange = Range.FromPoint(callAmount),
                    AmountToRange = Range.FromPoint(callAmount + readyToPlayer.BetAmount),
                    PlayerInfo = readyToPlayer.PlayerInfo
                });
            }

            // If calling already uses the whole stack, no raise is possible.
            if (!(callAmount < readyToPlayer.Stacksize))
            {
                return possibleActionsSet;
            }

            // 4. Raise
            var maxAmountTo = readyToPlayer.Stacksize + readyToPlayer.BetAmount;
            // In the example above, maxAmountTo is 12, and with BBAmount 2 the minimum raise goes
            // to 8.
            var minRaiseTo = Math.Min(maxAmountTo, maxBetAmount + Info.BBAmount);
            // In pot limit games the raise is capped at the top bet plus PotState.TotalPot;
            // otherwise it can go up to all in.
            var maxRaiseTo = Info.IsPotLimit
                ? Math.Min(maxAmountTo, maxBetAmount + PotState.TotalPot)
                : maxAmountTo;

            possibleActionsSet.AddPossibleAction(new PossibleHandAction
            {
                Type = ActionTypes.Raise,
                AmountToRange = new Range(minRaiseTo, maxRaiseTo),
                AmountOnRange = new Range(minRaiseTo - readyToPlayer.BetAmount, maxRaiseTo - readyToPlayer.BetAmount),
                PlayerInfo = readyToPlayer.PlayerInfo
            });

            return possibleActionsSet;
        }

        /// <summary>
        /// Returns true if the frame suggests the player has acted; returns false only when street,
        /// stack and last actions all match the stored state.
        /// </summary>
        private bool IsReadyToPlayerStackChanged(int readyToPlayerSeatNmb, HandFrame c)
        {
            var state = PlayersStatesSet.GetPlayerState(readyToPlayerSeatNmb);

            var playerFrame = c.GetPlayerFrame(readyToPlayerSeatNmb);

            if (Street != c.StreetFrame.Street)
            {
                return true;
            }

            // Stacks are compared with a 1e-6 tolerance, so float noise does not count as a
            // change.
            if (!state.Stacksize.IsAlmostEqual(playerFrame.Stacksize, 1e-6))
            {
                return true;
            }

            // An unknown last action in the frame counts as a change.
            if (!playerFrame.LastAction.IsKnown || state.LastAction != playerFrame.LastAction.ActionType)
            {
                return true;
            }

            if (playerFrame.LastActionOnStreet.IsKnown)
            {
                if (state.LastActionOnStreet == playerFrame.LastActionOnStreet.ActionType)
                {
                    return false;
                }
            }

            // If the last action on the street is unknown or differs, the player is treated as
            // having acted.
            return true;
        }

        private bool IsDealPending()
        {
            // A new street is due when betting is closed before the river and at least two players
            // have not folded.
            return Street != Streets.River && PlayersStatesSet.IsActionCapped() && PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => !x.IsFolded);
        }

        private bool IsShowdown()
        {
            if (Street == Streets.River && PlayersStatesSet.IsActionCapped())
            {
                return true;
            }

            // A showdown is also reached when fewer than two players remain unfolded, on any
            // street.
            return !PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => !x.IsFolded);
        }

        DealLive ExtractNextDeal(HandFrame nextFrame)
        {
            var nextDeal = Street.NextStreet();
            if (nextDeal == null)
            {
                throw new InvalidOperationException("Can't extract next deal when the current street is river");
            }

            // The frame's street must have reached the next street before a deal can be reported.
            if (nextFrame.StreetFrame.Street < nextDeal)
            {
                return null;
            }

            return new DealLive
            {
                Street = nextDeal.Value.ToStreet(),
                Board = nextFrame.StreetFrame.Board?.Substring(0, 2 * (int)nextDeal.Value)
            };
        }

        IEnumerable<ShowedCardsLive> ExtractShowedCardsLive(HandFrame handFrame)
        {
            // Players whose pocket cards are not known yet
            foreach (var playerState in PlayersStatesSet.EnumeratePlayerStates.Where(x => x.PocketCards == null))
            {
                var playerFrame = handFrame.GetPlayerFrame(playerState.SeatNmb);
                if (playerFrame.PocketCards == null)
                {
                    continue;
                }

                yield return new ShowedCardsLive
                {
                    PoketCards = playerFrame.PocketCards.AbbreviationAhJs,
                    SeatNmb = playerFrame.Player.SeatNmb
                };
            }
        }

        SummaryLive ExtractSummaryLive(HandFrame handFrame)
        {
            var summaryPlayerInfos = ExtractSummaryPlayerInfos(handFrame).ToList();
            if (summaryPlayerInfos.Count > 0)
            {
                return new SummaryLive
                {
                    SummaryPlayerInfos = summaryPlayerInfos
                };
            }

            return null;
        }

        IEnumerable<SummaryPlayerInfoLive> ExtractSummaryPlayerInfos(HandFrame handFrame)
        {
            // Players who won a pot or got a bet returned
            foreach (var player in handFrame.PlayerFrames.Where(x => x.PotWon > 0 || 
                x.ReturnedBet > 0))
            {
                var state = PlayersStatesSet.GetPlayerState(player.Player.SeatNmb);

                yield return new SummaryPlayerInfoLive
                {
                    SeatNmb = state.SeatNmb,
                    PotWon = player.PotWon,
                    ReturnedBet = player.ReturnedBet,
                    AmountWon = player.Stacksize - state.PlayerInfo.InitialStacksize
                };
            }
        }

        public bool IsAnyPlayerJoined(HandFrame nextFrame)
        {
            // True when a frame player's nickname matches no current player state.
            return nextFrame.PlayerFrames.Any(x => !PlayersStatesSet.EnumeratePlayerStates.Any(y => y.PlayerInfo.Nickname == x.Player.Nickname));
        }

        void HandleDeal(DealLive deal)
        {
            Log?.LogMessage($"DEAL {deal.Street} [{deal.Board}] ({Info.GameNumber})");

            // Street is updated first, so the player states receive the new street.
            Street = deal.Street.ToStreets();
            BoardState.HandleDeal(deal);
            this.StreetStatesSet.HandleDeal(deal);
            PlayersStatesSet.HandleDeal(Street);
        }

        void HandleSummary(SummaryLive a)
        {
            Log?.LogMessage($"SUMMARY {a} ({Info.GameNumber})");
            foreach (var summaryPlayerInfo in a.SummaryPlayerInfos)
            {
                // Summary values are copied onto player states by seat number.
                var playerState = PlayersStatesSet.GetPlayerState(summaryPlayerInfo.SeatNmb);
                playerState.PotWon = summaryPlayerInfo.PotWon;
                playerState.ReturnedBet = summaryPlayerInfo.ReturnedBet;
                playerState.AmountWon = summaryPlayerInfo.AmountWon;
            }
        }

        void HandleShowedCards(ShowedCardsLive a)
        {
            Log?.LogMessage($"SHOWEDCARDS {a} ({Info.GameNumber})");
            // The card abbreviation is parsed back into pocket cards.
            PlayersStatesSet.GetPlayerState(a.SeatNmb).PocketCards = ZenreVex.Common.StringExtensions.TryParsePocketCards(a.PoketCards);
        }

        void HandleAction(JalriVo.ActionLive a)
        {
            Log?.LogMessage($"ACTION {a} ({Info.GameNumber})");
            // Handle player states
            var actionObj = ActionLive.FromActionLive(a, PlayersStatesSet.GetPlayerState(a.SeatNmb).PlayerInfo);
            this.StreetStatesSet.HandleAction(actionObj);

            PlayersStatesSet.HandleAction(actionObj);
            // The pot update comes last because it reads PotInCenter after the player states have
            // taken in the action.
            PotState.HandlePotInCenterChanged(PlayersStatesSet.PotInCenter);
        }

        #region Static functions

        /// <summary>
        /// Builds a state from an existing Hand, with no frames; Street is set to the hand's last
        /// street.
        /// </summary>
        public static HandStateLive FromHand(Hand hand)
        {
            var handState = new HandStateLive
            {
                Info = HandInfo.FromHand(hand),
                Street = hand.LastStreet,
                BoardState = new BoardStateLive
                {
                    Board = hand.Board != null ? new Board(hand.Board) : null
                },
                IsHandCompleted = !hand.IsPartial
            };

            var playerFramesSet = PlayerFramesSet.FromHand(hand);
            handState.PlayersStatesSet = new PlayersStatesSetLive
            {
                ActivePlayersCount = hand.ActivePlayersCount,
            }.SetPlayerStates(playerFramesSet.PlayerFrames
                .Select(PlayerStateLive.FromPlayerFrame)
                .ToList(), hand.LastStreet);

            handState.PlayersStatesSet.LastActedPlayer = hand.LastAction != null ? handState.PlayersStatesSet.GetPlayerState(hand.LastAction.Nickname).PlayerInfo : null;
            // The player who acted last is kept as the last actor on the street only if the last
            // street has any actions.
            handState.PlayersStatesSet.LastActedPlayerOnStreet = hand.StreetDatas.Last().Actions.Count > 0 ? handState.PlayersStatesSet.LastActedPlayer : null;

            // This runs after the player states are set, because the handState is passed in.
            handState.StreetStatesSet = StreetStatesSet.FromHand(hand, handState);

            var initialPot = 0d;
            if (hand.LastAction != null)
            {
                // The total pot is the pot after the last action; with no actions at all, hand.M
                // is used.
                initialPot = hand.LastAction.PotBeforeAction + hand.LastAction.AmountInvestedByAction;
            }
            else
            {
                initialPot = hand.M;
            }

            handState.PotState = new PotStateLive
            {
                TotalPot = initialPot,
                PotInCenter = initialPot - handState.PlayersStatesSet.EnumeratePlayerStates.Sum(x => x.BetAmount),
            };

            return handState;
        }



        #endregion


        #region Functions

        public Hand ToHandUnprocessed()
        {
            var hand = Info.ToHand();

            hand.Players = PlayersStatesSet.EnumeratePlayerStates.ToList(x => x.ToPlayerInHand());
            // The hand stays partial until IsHandCompleted is set.
            hand.IsPartial = !IsHandCompleted;
            hand.IsLive = true;

            hand.IsDynamic = true;
            // Without street states, the hand gets an empty list of street data instead of null.
            hand.StreetDatas = this.StreetStatesSet?.StreetActionsSets?.ToList(x => ToStreetData(x)) ?? new List<StreetData>();

            // When the game type cannot be recognized, it falls back to Unrecognized.
            hand.GameTypeOption = Model.GameTypeHelper.GetGameTypeOption(hand) ?? Model.GameTypeOption.Unrecognized;

            var hero = PlayersStatesSet.Hero;
            if (hero != null)
            {
                hand.HasHero = true;
                hand.Heroname = hero.Nickname;
                hand.HeroPlayer = hand.FindPlayer(hero.Nickname);
            }

            return hand;
        }

        /// <summary>
        /// Throws InvalidHandLiveDataException at the first mismatch, checking in this order: info,
        /// players, board, street states, street, completion; FramesSet, PotState and Log are not
        /// compared.
        /// </summary>
        public void CompareOrThrow(HandStateLive other)
        {
            if (!Info.Equals(other.Info))
            {
                throw new InvalidHandLiveDataException($"Comparing two states has failed: {nameof(HandInfo)}");
            }

            PlayersStatesSet.CompareOrThrow(other.PlayersStatesSet);

            BoardState.CompareOrThrow(other.BoardState);

            this.StreetStatesSet.CompareOrThrow(other.StreetStatesSet);
            if (Street != other.Street)
            {
                throw new InvalidHandLiveDataException($"Comparing two states had failed: {nameof(Street)}");
            }

            if (IsHandCompleted != other.IsHandCompleted)
            {
                throw new InvalidHandLiveDataException($"Comparing two states had failed: {nameof(IsHandCompleted)}");
            }
        }

        #endregion
        #region Private stuff

        private bool IsBetAmountLessEqualToMaxSuspectedBlindAmount(
            PlayerStateLive playerState)
        {
            return playerState.BetAmount.IsLessOrEqual(Info.MaxBlindAmount);
        }

        private bool DoesPlayerHaveEnoughBalance(PlayerStateLive playerState)
        {
            // True once the ante has come off the stack, meaning the stack is at most the initial
            // stack minus Info.Ante.
            return playerState.Stacksize.IsLessOrEqual(playerState.PlayerInfo.InitialStacksize - Info.Ante);
        }

        private StreetData ToStreetData(StreetState x)
        {
            // The board state is passed so each street's data can include its board cards.
            return x.ToStreetData(this.BoardState);
        }

        #endregion
    }
}
