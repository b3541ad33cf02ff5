namespace ZenreVex.DataView
{
    /// <summary>
    /// Told by ScrollingObserverHelper when the watched list scrolls down.
    /// </summary>
    public interface IVerticalScrollingObserver
    {
        void OnVerticalScroll(double extentHeight, double verticalOffset, double viewportHeight);
    }
}
