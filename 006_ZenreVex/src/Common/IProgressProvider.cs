using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Progress of a running operation as ProgressViewModel shows it; Started and Completed
    /// bracket the time it is polled.
    /// </summary>
    public interface IProgressProvider
    {
        string ProgressDetails { get; }
        string CurrentOperationDescription { get; }
        double ProgressPercents { get; }
        bool PerformingProgresslessOperation { get; }
        TimeSpan ElapsedTime { get; }

        event Action Started;
        event Action Completed;
    }
}
