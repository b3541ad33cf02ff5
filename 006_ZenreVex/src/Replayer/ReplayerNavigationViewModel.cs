using System.Windows.Input;
using Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer's step controls: they act on the hand now replayed (its observer) and follow
    /// where that hand stands (its state provider).
    /// </summary>
    public class ReplayerNavigationViewModel : ObservableObject
    {
        private IReplayerHandNavigationObserver handNavigationObserver;

        private IReplayerHandNavigationStateProvider handNavigationStateProvider;

        /// <summary>
        /// A step back or forward is offered only while the hand has a state there.
        /// </summary>
        public ICommand PreviousActionCommand => new RelayCommand(() => handNavigationObserver.OnPreviousAction(), () => handNavigationStateProvider?.IsPreviousActionAvailable == true);

        public ICommand NextActionCommand => new RelayCommand(() => handNavigationObserver.OnNextAction(), () => handNavigationStateProvider?.IsNextActionAvailable == true);

        public ICommand ResetCommand => new RelayCommand(() => handNavigationObserver.OnReset(), () => handNavigationObserver != null);

        public ICommand SkipToEndCommand => new RelayCommand(() => handNavigationObserver.OnSkipToEnd(), () => handNavigationObserver != null);

        public ReplayerNavigationViewModel OnHandNavigationObserverChanged(IReplayerHandNavigationObserver observer)
        {
            handNavigationObserver = observer;
            return this;
        }

        /// <summary>
        /// Follows the new hand's state instead of the old one's.
        /// </summary>
        public ReplayerNavigationViewModel OnHandNavigationStateProviderChanged(IReplayerHandNavigationStateProvider stateProvider)
        {
            OnStop();
            handNavigationStateProvider = stateProvider;
            if (handNavigationStateProvider != null)
            {
                handNavigationStateProvider.StateUpdated += OnStateUpdated;
            }

            OnStateUpdated();
            return this;
        }

        /// <summary>
        /// Stops following the hand's state.
        /// </summary>
        public void OnStop()
        {
            if (handNavigationStateProvider != null)
            {
                handNavigationStateProvider.StateUpdated -= OnStateUpdated;
            }
        }

        private void OnStateUpdated()
        {
            RaisePropertyChanged(string.Empty);
        }
    }
}
