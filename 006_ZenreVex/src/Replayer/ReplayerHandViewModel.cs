/*
 * Drives a poker hand replayer view. The constructor builds the hand's list of states and shows
 * the first one, and the navigation methods move an index through that list. SetHandState pushes
 * each target state into bindable pot, board, seat and run-it-twice properties. Each navigation
 * method calls SetHandState, and the animated steps also call an animation helper, before changing
 * CurrentHandStateIndex, because that code reads HandStates[CurrentHandStateIndex] as the state
 * being left. Street changes and the final state start chip and card animations on the seat view
 * models and raise the street card events. Setting ReplayerSize rescales seat, board, pot and chip
 * geometry from fractions in the replayer profile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    public class ReplayerHandViewModel : ObservableObject, IReplayerHandNavigationStateProvider, IReplayerHandNavigationObserver
    {
        private Size replayerSize;
        private Point playingAreaVerticalOffset;
        private Point boardCardsStartPoint;
        private Point potStartPoint;
        private Point potChipsStartPoint;
        private double potFontSize;
        private double boardCardWidth;
        private double boardCardHeight;
        private List<Card> boardCards;
        private double pot;
        private List<List<ReplayerChip>> potChipHeaps;
        private double initialPot;
        private double chipWidth;
        private double colorMarkerWidth;
        private PotOdds potOdds;
        private bool isRunningTwice;
        private ReplayerRunItTwiceBoardViewModel runItTwiceBoard;
        /// <summary>
        /// Index into HandStates. It is written only through CurrentHandStateIndex, so every change
        /// raises StateUpdated.
        /// </summary>
        private int currentHandStateIndex;

        /// <summary>
        /// Raised with the new street after a forward move crosses a street boundary, once each
        /// seat's bet has been sent to the pot.
        /// </summary>
        public event Action<Streets> StreetCardsAnimated;

        /// <summary>
        /// Raised with the street being left when a backward move crosses a street boundary.
        /// </summary>
        public event Action<Streets> StreetCardsBackAnimated;

        /// <summary>
        /// Raised at the end of each successful SetHandState with the state at the current index,
        /// the target state and whether the move goes forward by StateIndex.
        /// </summary>
        public event Action<ReplayerHandViewModel, ReplayerHandStateChangedEventArgs> HandStateChanged;

        /// <summary>
        /// The hand from its first state, in the replayer profile chosen for its room.
        /// </summary>
        public ReplayerHandViewModel(Hand hand, string nicknameOnPrefferedSeat, bool isMini)
        {
            Hand = hand;
            NicknameOnPrefferedSeat = nicknameOnPrefferedSeat;
            IsMini = isMini;
            // TableSize and ReplayerProfile must be set before SetHandState below, which passes
            // both to the new seat view models and takes chips from the profile.
            TableSize = hand.TableSize;
            ReplayerProfile = ConfigReplayer.I.GetReplayerProfile(hand.Room);
            HandStates = ReplayerHandStatesBuilder.GetHandStates(hand);
            // Seats is still null and the index is still 0 here, so this call creates the seat
            // view models and reports a change from state 0 to itself, flagged as not forward; an
            // empty HandStates list throws here.
            SetHandState(HandStates[0], false);
        }

        public Hand Hand { get; set; }

        public string NicknameOnPrefferedSeat { get; set; }

        public bool IsMini { get; } = false;

        public ReplayerHandState CurrentHandState
        {
            get { return HandStates[CurrentHandStateIndex]; }
        }

        public List<ReplayerHandState> HandStates { get; set; }

        public ReplayerProfile ReplayerProfile { get; set; }

        public BitmapImage TableImage { get; set; }

        public List<ReplayerSeatViewModel> Seats { get; set; }

        public int TableSize;

        /// <summary>
        /// Setting the size recomputes all geometry before notifying, even when the same size is
        /// set again.
        /// </summary>
        public Size ReplayerSize { 

            get { return replayerSize; }
            set
            {
                replayerSize = value;
                OnReplayerSizeChanged();
                RaisePropertyChanged("ReplayerSize");
            }
        }

        /// <summary>
        /// Defines the offset for top and bottom playing area.
        /// </summary>
        public Point PlayingAreaVerticalOffset
        {
            get { return playingAreaVerticalOffset; }
            set { playingAreaVerticalOffset = value; RaisePropertyChanged("PlayingAreaVerticalOffset"); }
        }

        public Point BoardCardsStartPoint
        {
            get { return boardCardsStartPoint; }
            set { boardCardsStartPoint = value; RaisePropertyChanged("BoardCardsStartPoint"); }
        }
        public Point PotStartPoint
        {
            get { return potStartPoint; }
            set { potStartPoint = value; RaisePropertyChanged("PotStartPoint"); }
        }
        public Point PotChipsStartPoint
        {
            get { return potChipsStartPoint; }
            set { potChipsStartPoint = value; RaisePropertyChanged("PotChipsStartPoint"); }
        }

        public double PotFontSize
        {
            get { return potFontSize; }
            set { potFontSize = value; RaisePropertyChanged("PotFontSize"); }
        }

        public double BoardCardWidth
        {
            get { return boardCardWidth; }
            set { boardCardWidth = value; RaisePropertyChanged("BoardCardWidth"); }
        }

        public double BoardCardHeight
        {
            get { return boardCardHeight; }
            set { boardCardHeight = value; RaisePropertyChanged("BoardCardHeight"); }
        }

        public List<Card> BoardCards
        {
            get { return boardCards; }
            set { boardCards = value; RaisePropertyChanged("BoardCards"); }
        }

        public double Pot
        {
            get { return pot; }
            set { pot = value; RaisePropertyChanged("Pot"); }
        }

        public List<List<ReplayerChip>> PotChipHeaps
        {
            get { return potChipHeaps; }
            set { potChipHeaps = value; RaisePropertyChanged("PotChipHeaps"); }
        }

        public double InitialPot
        {
            get { return initialPot; }
            set { initialPot = value; RaisePropertyChanged("InitialPot"); }
        }

        /// <summary>
        /// The position in the hand: the navigation hears of each move through StateUpdated.
        /// </summary>
        public int CurrentHandStateIndex
        {
            get { return currentHandStateIndex; }
            // This raises StateUpdated but no PropertyChanged, so anything that depends on the
            // position, such as the availability checks, must listen to StateUpdated.
            set { currentHandStateIndex = value; StateUpdated?.Invoke(); }
        }

        public double ChipWidth
        {
            get { return chipWidth; }
            set { chipWidth = value; RaisePropertyChanged("ChipWidth"); }
        }

        public double ColorMarkerWidth
        {
            get { return colorMarkerWidth; }
            set { colorMarkerWidth = value; RaisePropertyChanged("ColorMarkerWidth"); }
        }
        public PotOdds PotOdds {
            get { return potOdds; }
            set { potOdds = value; RaisePropertyChanged("PotOdds"); }
        }
        public bool IsRunningTwice {
            get { return isRunningTwice; }
            set { isRunningTwice = value; RaisePropertyChanged("IsRunningTwice"); }
        }
        public ReplayerRunItTwiceBoardViewModel RunItTwiceBoard {
            get { return runItTwiceBoard; }
            set { runItTwiceBoard = value; RaisePropertyChanged("RunItTwiceBoard"); }
        }

        public event Action StateUpdated;

        public void SetHandState(ReplayerHandState handState, bool animated)
        {
            try
            {
                // Shows big blinds or money, depending on the global setting; for example, a
                // PotInBB of 3.456 becomes 3.46.
                Pot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts
		                    ? Math.Round(handState.PotInBB, 2)
		                    : Math.Round(handState.Pot, 2))
                        .Rounded(2);

                // Chip heaps are always built from the money InitialPot, never the BB figure, so
                // the chip picture does not change with the display mode; the profile supplies the
                // chip set and the heap limits.
                PotChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(handState.InitialPot.Rounded(2), ReplayerProfile.Chips), ReplayerProfile.MaxChipHeapsInPot, ReplayerProfile.MaxChipsInHeap);
                InitialPot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts
		                    ? Math.Round(handState.InitialPotInBB, 2)
		                    : Math.Round(handState.InitialPot, 2))
		                .Rounded(2);
                // ToList gives the view its own list, separate from the stored state's board; a
                // null board stays null.
                BoardCards = handState.BoardCards == null ? null : handState.BoardCards.ToList();
                PotOdds = handState.PotOdds;
                // The first call creates the seat view models, and later calls reuse them by
                // position, so each state must list its seats in the same order and have no more
                // of them than the first state.
                if (Seats == null) Seats = handState.Seats.Select(a => new ReplayerSeatViewModel(a, ReplayerProfile, TableSize, this)).ToList();
                else
                {
                    for (int i = 0; i < handState.Seats.Count; i++)
                    {
                        Seats[i].SetState(handState.Seats[i]);
                        if (animated)
                        {
                            // HandStates[CurrentHandStateIndex] is still the state being left
                            // because callers move the index only after this call; a higher target
                            // StateIndex selects the forward animation.
                            if (HandStates[CurrentHandStateIndex].StateIndex < handState.StateIndex)
                                Seats[i].AnimateStateSwitchToNext(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                            else
                                Seats[i].AnimateStateSwitchToPrevious(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                        }
                    }
                }
                // RunItTwiceBoard is replaced only for run-it-twice states and otherwise keeps its
                // last value; a new board is sized at once because OnReplayerSizeChanged runs only
                // when the size changes.
                IsRunningTwice = handState.IsRunningTwice;
                if (IsRunningTwice)
                {
                    RunItTwiceBoard = new ReplayerRunItTwiceBoardViewModel(handState.RunItTwiceBoardState);
                    RunItTwiceBoard?.OnReplayerSizeChanged(ReplayerSize, ReplayerProfile);
                }

                // The forward flag uses the same StateIndex comparison as the seat animations.
                HandStateChanged?.Invoke(this, new ReplayerHandStateChangedEventArgs(
                                                 CurrentHandStateIndex >= 0 && CurrentHandStateIndex < HandStates.Count ? HandStates[CurrentHandStateIndex] : null,
                                                 handState,
                                                 HandStates[CurrentHandStateIndex].StateIndex < handState.StateIndex 
                                             ));
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, and properties already set by this call
                // keep their new values.
                LogSessions.Main.LogException("in ReplayerHandViewModel.SetHandState", e);
            }

        }

        /// <summary>
        /// Called after SetHandState with the state being left and the target state; it adds
        /// animations and resets the pot on the final state.
        /// </summary>
        public void AddAnimationsToNextState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            try
            {
                if (newHandState != null && prevHandState != null)
                {
                    // When a move enters a later street, each seat first shows its bet from the
                    // state being left, then its chips move to the pot, and only after that are
                    // the new street's cards animated.
                    if (newHandState.Street > prevHandState.Street)
                    {
                        Seats?.NotNull().ForEach(
                           x =>
                           {
                               var seatState = prevHandState.GetSeatState(x.Nickname);
                               // The bet label follows the BB setting, while ChipsAmount always
                               // takes the money bet, in the same way as the pot chip heaps.
                               x.BetAmount = (ZenreVex.Config.ConfigReplayer.I.ShowBbsInsteadOfAmounts ? seatState.BetAmountInBB : seatState.BetAmount).Rounded(2);
                               x.ChipsAmount = seatState.BetAmount.Rounded(2);
                               x.RaiseChipsToPotAnimated(PotChipsStartPoint);
                           });
                        StreetCardsAnimated?.Invoke(newHandState.Street);
                    }
                }
                // The final state clears the pot and sends chips to each seat by its PotWonAtSd,
                // using 0 when the seat's nickname is not found in the hand.
                if (newHandState != null && newHandState.IsFinalState)
                {
                    Pot = 0;
                    InitialPot = 0;
                    PotChipHeaps = null;
                    Seats?.NotNull().ForEach(x => x.RaiseChipsToWinnerAnimated(Hand.FindPlayer(x.Nickname)?.PotWonAtSd ?? 0, Hand.BBAmount));
                }
            }
            catch (Exception e)
            {
                LogSessions.Replayer.LogException("in Replayer.AddAnimationsToNextState", e);
            }
        }

        /// <summary>
        /// Counterpart for backward moves; no animation is added for a step within one street.
        /// </summary>
        public void AddAnimationsToPreviosState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            try
            {
                // Going back past a street boundary restores the later state's board first so its
                // street cards can be animated away, and the earlier street's bets come back from
                // the pot; the caller passes the state being left as prevHandState.
                if (prevHandState != null && newHandState.Street < prevHandState.Street)
                {
                    BoardCards = prevHandState.BoardCards.ToList();
                    StreetCardsBackAnimated?.Invoke(prevHandState.Street);
                    Seats?.NotNull().ForEach(x => x.RaiseChipsToPotBackAnimated(PotChipsStartPoint));
                }
            }
            catch (Exception e)
            {
                LogSessions.Replayer.LogException("in Replayer.AddAnimationsToPreviosState", e);
            }
        }

        /// <summary>
        /// Seats are arranged even without a profile; the remaining geometry needs the profile and
        /// is derived from its fractions of the replayer size.
        /// </summary>
        public void OnReplayerSizeChanged()
        {
	        Size size = ReplayerSize;

	        Seats?.ForEach(x => x?.Arrange(size, ReplayerProfile, TableSize, Hand.IsOmaha));
	        if (ReplayerProfile == null)
		        return;

	        // For example, a width fraction of 0.05 at 800 pixels wide gives 40, and the height
	        // follows from CardView's ratio.
	        BoardCardWidth = ReplayerProfile.BoardCardWidth*size.Width;
	        BoardCardHeight = BoardCardWidth*CardView.HeightToWidthRatio;

	        BoardCardsStartPoint = ReplayerProfile.BoardTopLeftCorner.Scale(size.Width, size.Height);

	        PotStartPoint = ReplayerProfile.PotTopLeftCorner.Scale(size.Width, size.Height);

	        PotChipsStartPoint = ReplayerProfile.PotChipsStartPoint.Scale(size.Width, size.Height);
			ChipWidth = size.Width*ReplayerProfile.ChipWidth;
		    ColorMarkerWidth = size.Width*ReplayerProfile.ColorMarkerWidth;

			// A run-it-twice board, if one exists, gets the same size and profile.
			RunItTwiceBoard?.OnReplayerSizeChanged(size, ReplayerProfile);

        }

        #region LanGui Navigation

        /// <summary>
        /// Reads the state at the current index, so it reflects a move only after the index has
        /// changed.
        /// </summary>
        public Streets CurrentStreet => CurrentHandState.Street;

        /// <summary>
        /// OnNextAction and OnPreviousAction index HandStates without bounds checks, so these flags
        /// must be checked before calling them.
        /// </summary>
        public bool IsNextActionAvailable => CurrentHandStateIndex < HandStates.Count - 1;

        public bool IsPreviousActionAvailable => CurrentHandStateIndex > 0;

        public Streets LastStreet => Hand.LastStreet;

        public void OnNextAction()
        {
            // SetHandState and the animation helper run while the index still points at the old
            // state; the increment comes last and raises StateUpdated.
            var newHandState = HandStates[CurrentHandStateIndex + 1];
            SetHandState(newHandState, true);
            AddAnimationsToNextState(HandStates[CurrentHandStateIndex], newHandState);
            CurrentHandStateIndex++;
        }

        public void OnPreviousAction()
        {
            int newStateIndex;
            var newHandState = HandStates[CurrentHandStateIndex - 1];
            SetHandState(newHandState, true);
            AddAnimationsToPreviosState(HandStates[CurrentHandStateIndex], newHandState);
            // The index is decremented only after both calls have read the state being left.
            newStateIndex = CurrentHandStateIndex;
            CurrentHandStateIndex = newStateIndex - 1;
        }

        /// <summary>
        /// Try set state equal to street.
        /// </summary>
        public void OnSwitchStreet(Streets street)
        {
            // Jumps without animation to the first state of the given street; if no state has that
            // street, nothing changes.
            var state = HandStates.FirstOrDefault(x => x.Street == street);
            if (state != null)
            {
                SetHandState(state, false);
                CurrentHandStateIndex = HandStates.IndexOf(state);
            }
        }

        public void OnSkipToEnd()
        {
            // Jumps to the last state without animation, so the final-state chip moves from
            // AddAnimationsToNextState are skipped.
            SetHandState(HandStates.Last(), false);
            CurrentHandStateIndex = HandStates.Count - 1;
        }

        public void OnReset()
        {
            // Returns to the first state without animation; the index is set afterwards so that
            // SetHandState sees the state being left.
            SetHandState(HandStates[0], false);
            CurrentHandStateIndex = 0;

        }

        #endregion
    }
}
