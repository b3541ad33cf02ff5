namespace ZenreVex.Common
{
    /// <summary>
    /// Shows the progress of the program's start: each loading step, and the loss and return of
    /// the server connection.
    /// </summary>
    public interface ILoadStatusObserver
    {
        void OnStatusChanged(string status);

        void OnConnectionLost();

        void OnReconnected();
    }
}
