using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One seat of the replayed hand: nickname, bet, cards and the animations the seat view plays
    /// when the hand steps from one state to another.
    /// </summary>
    public class ReplayerSeatViewModel : ObservableObject
    {
        private string nickname;
        private double betAmount;
        private double chipsAmount;
        private double chipWidth;
        private bool isActive;
        private bool isCardsHidden;
        private bool isCardsVisible;
        private List<ReplayerCardViewModel> hiddenCards;
        private List<ReplayerCardViewModel> visibleCards;
        private ReplayerSeatBounds seatBounds;
        private Point chipsLeftBottomCorner;

        public event Action ChipsAnimated;
        public event Action<Point> ChipsToPotAnimated;
        public event Action ChipsBackAnimated;
        public event Action<double, double> ExtraChipsAnimated;
        public event Action<double, double> ExtraChipsBackAnimated;
        public event Action<Point> ChipsToPotBackAnimated;
        public event Action<ActionTypes> ActionAnimated;
        public event Action FoldAnimated;
        public event Action FoldBackAnimated;
        public event Action<double, double> ChipsToWinnerAnimated;
        public event Action IsActiveAnimated;

        public ReplayerSeatViewModel(ReplayerSeatState state, ReplayerProfile replayerProfile, int tableSize, ReplayerHandViewModel parentHandViewModel)
        {
            ReplayerProfile = replayerProfile;
            ParentHandViewModel = parentHandViewModel;
            SetState(state);
        }

        public ReplayerProfile ReplayerProfile { get; private set; }

        public ReplayerHandViewModel ParentHandViewModel { get; }

        /// <summary>
        /// The seat's cards drawn face down.
        /// </summary>
        public List<ReplayerCardViewModel> HiddenCards
        {
            get { return hiddenCards; }
            set { hiddenCards = value; RaisePropertyChanged("HiddenCards"); }
        }

        /// <summary>
        /// The seat's cards drawn face up.
        /// </summary>
        public List<ReplayerCardViewModel> VisibleCards
        {
            get { return visibleCards; }
            set { visibleCards = value; RaisePropertyChanged("VisibleCards"); }
        }

        public string Nickname
        {
            get { return nickname; }
            set { nickname = value; RaisePropertyChanged("Nickname"); }
        }

        /// <summary>
        /// The bet as shown: in big blinds or in money, by ConfigReplayer.
        /// </summary>
        public double BetAmount
        {
            get { return betAmount; }
            set { betAmount = value; RaisePropertyChanged("BetAmount"); }
        }

        /// <summary>
        /// The bet in money, which the chips are built from.
        /// </summary>
        public double ChipsAmount
        {
            get { return chipsAmount; }
            set { chipsAmount = value; RaisePropertyChanged("ChipsAmount"); }
        }

        public double ChipWidth
        {
            get { return chipWidth; }
            set { chipWidth = value; RaisePropertyChanged("ChipWidth"); }
        }

        /// <summary>
        /// The seat that made the last action of the state shown; the view highlights it when
        /// this changes.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value)
                    return;
                isActive = value;
                RaisePropertyChanged("IsActive");
                IsActiveAnimated?.Invoke();
            }
        }

        /// <summary>
        /// The face-down cards are shown: while the seat is in the hand, and while its fold fades them.
        /// </summary>
        public bool IsCardsHidden
        {
            get { return isCardsHidden; }
            set { isCardsHidden = value; RaisePropertyChanged("IsCardsHidden"); }
        }

        /// <summary>
        /// The face-up cards are shown, as IsCardsHidden.
        /// </summary>
        public bool IsCardsVisible
        {
            get { return isCardsVisible; }
            set { isCardsVisible = value; RaisePropertyChanged("IsCardsVisible"); }
        }

        public ReplayerSeatBounds SeatBounds
        {
            get { return seatBounds; }
            set { seatBounds = value; RaisePropertyChanged("SeatBounds"); }
        }

        public Point ChipsLeftBottomCorner
        {
            get { return chipsLeftBottomCorner; }
            set { chipsLeftBottomCorner = value; RaisePropertyChanged("ChipsLeftBottomCorner"); }
        }

        public void SetState(ReplayerSeatState state)
        {
            Nickname = state.Nickname;
            SetBet(state);
            IsActive = state.LastAction != null;
            HiddenCards = state.HiddenCards;
            VisibleCards = state.VisibleCards;
            IsCardsHidden = IsCardsVisible = !state.IsFolded;
        }

        /// <summary>
        /// The seat's new action is shown, and a fold drops its cards. A bigger bet than before is
        /// animated from the seat: the first chips of the street fly out whole; a raise over an
        /// earlier bet shows the earlier bet and adds the difference, which the view puts back
        /// onto the bet when the chips arrive.
        /// </summary>
        public void AnimateStateSwitchToNext(ReplayerSeatState prevState, ReplayerSeatState newState)
        {
            if (newState.LastAction != null && newState.LastAction != prevState.LastAction)
            {
                ActionAnimated?.Invoke(newState.LastAction.Type);
                if (newState.LastAction.Type == ActionTypes.Fold)
                    FoldAnimated?.Invoke();
            }

            if (newState.BetAmount <= prevState.BetAmount)
                return;

            if (prevState.BetAmount.IsAlmostZero())
            {
                ChipsAnimated?.Invoke();
                return;
            }

            SetBet(prevState);
            ExtraChipsAnimated?.Invoke(newState.BetAmount - prevState.BetAmount, ShownBet(newState) - ShownBet(prevState));
        }

        /// <summary>
        /// Stepping back over the seat's fold shows its cards again. A smaller bet than before
        /// goes back to the seat: a bet taken back whole keeps showing until the view zeroes it;
        /// otherwise only the difference flies back.
        /// </summary>
        public void AnimateStateSwitchToPrevious(ReplayerSeatState prevState, ReplayerSeatState newState)
        {
            if (prevState.LastAction?.Type == ActionTypes.Fold && prevState.LastAction != newState.LastAction)
                FoldBackAnimated?.Invoke();

            if (newState.BetAmount >= prevState.BetAmount)
                return;

            if (newState.BetAmount.IsAlmostZero())
            {
                SetBet(prevState);
                ChipsBackAnimated?.Invoke();
                return;
            }

            ExtraChipsBackAnimated?.Invoke(newState.BetAmount - prevState.BetAmount, ShownBet(newState) - ShownBet(prevState));
        }

        public void RaiseChipsToPotAnimated(Point potChipsStartPoint)
        {
            ChipsToPotAnimated?.Invoke(potChipsStartPoint);
        }

        /// <summary>
        /// A bet that had gone into the pot comes back from it (a step back over a street).
        /// </summary>
        public void RaiseChipsToPotBackAnimated(Point potChipsStartPoint)
        {
            if (!ChipsAmount.IsAlmostZero())
                ChipsToPotBackAnimated?.Invoke(potChipsStartPoint);
        }

        /// <summary>
        /// A seat that won chips at the end shows them as its bet, taken from the pot.
        /// </summary>
        public void RaiseChipsToWinnerAnimated(double wonAmount, double bbAmount)
        {
            if (!wonAmount.IsGreaterZero())
                return;

            SetBet(new ReplayerSeatState { BetAmount = wonAmount, BetAmountInBB = wonAmount / bbAmount });
            ChipsToWinnerAnimated?.Invoke(ChipsAmount, BetAmount);
        }

        public void Arrange(Size size, ReplayerProfile replayerProfile, int tableSize, bool isOmaha)
        {
            ReplayerProfile = replayerProfile;
            if (replayerProfile == null)
                return;

            ChipWidth = size.Width * replayerProfile.ChipWidth;
        }

        private void SetBet(ReplayerSeatState state)
        {
            BetAmount = ShownBet(state).Rounded(2);
            ChipsAmount = state.BetAmount.Rounded(2);
        }

        private static double ShownBet(ReplayerSeatState state) =>
            ConfigReplayer.I.ShowBbsInsteadOfAmounts ? state.BetAmountInBB : state.BetAmount;
    }
}
