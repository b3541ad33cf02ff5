namespace ZenreVex.Import
{
    /// <summary>
    /// Told by a Worker of each moment of its run: before and after start, before stop, and when
    /// it stops or completes.
    /// </summary>
    public interface IWorkerObserver
    {
        void OnPreviewStarted();
        void OnStarted();
        void OnPreviewStopped();
        void OnStopped();
        void OnCompleted();
    }
}
