using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Progress of a background worker as WorkerViewModel polls it.
    /// </summary>
    public interface IWorkerProgressProvider
    {
        double ProgressPercents { get; }
        string CurrentOperationDescription { get; }
        bool PerformingProgresslessOperation { get; }
        string ProgressDetails { get; }
        TimeSpan ElapsedTime { get; }
    }
}
