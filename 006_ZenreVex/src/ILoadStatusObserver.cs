using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// Told what the start-up is doing, and, as a connection observer, when the server is lost and
    /// found again.
    /// </summary>
    public interface ILoadStatusObserver : IConnectionObserver
    {
        void OnStatusChanged(string status);
    }
}
