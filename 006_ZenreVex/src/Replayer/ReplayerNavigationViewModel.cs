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
