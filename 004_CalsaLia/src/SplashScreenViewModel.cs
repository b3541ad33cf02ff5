using Common;
using ZenreVex;

namespace CalsaLia
{
    /// <summary>
    /// What the splash screen shows: the loader's latest status, and whether the server is lost.
    /// </summary>
    public class SplashScreenViewModel : ObservableObject, ILoadStatusObserver
    {
        private string _status;
        private bool _isConnectionLost;

        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }

        public bool IsConnectionLost
        {
            get { return _isConnectionLost; }
            set
            {
                _isConnectionLost = value;
                RaisePropertyChanged(nameof(IsConnectionLost));
            }
        }

        public void OnStatusChanged(string status)
        {
            Status = status;
        }

        public void OnConnectionLost()
        {
            IsConnectionLost = true;
        }

        public void OnReconnected()
        {
            IsConnectionLost = false;
        }
    }
}
