namespace ZenreVex.Common
{
    /// <summary>
    /// Told how a download goes: started, its size once known, each chunk received, and its end.
    /// </summary>
    public interface IDownloadProgressObserver
    {
        void OnDownloadStarted();

        void OnDownloadSizeKnown(int bytesToDownloadCount);

        void OnBytesReceived(int bytesCount);

        void OnDownloadCompleted();
    }
}
