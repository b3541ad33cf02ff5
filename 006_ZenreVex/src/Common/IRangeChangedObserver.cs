namespace ZenreVex.Common
{
    /// <summary>
    /// Told when a range edited through a RangeViewModel changes (the report filter editors).
    /// </summary>
    public interface IRangeChangedObserver
    {
        void OnRangeChanged(Range range);
    }
}
