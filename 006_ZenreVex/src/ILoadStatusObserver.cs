using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// Shows the progress of the program's start (the splash screen), including lost and regained
    /// connections to the server.
    /// </summary>
    public interface ILoadStatusObserver : IConnectionObserver
    {
        void OnStatusChanged(string status);
    }
}
