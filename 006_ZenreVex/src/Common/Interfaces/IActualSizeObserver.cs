namespace ZenreVex.Common
{
    /// <summary>
    /// Receives the actual size of the view it is attached to (see ActualSizeHelper).
    /// </summary>
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }
}
