using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>Published when a manual import starts.</summary>
    public class ManualImportStarted : CompositePresentationEvent<object>
    {
    }

    /// <summary>Published when a manual import has stopped.</summary>
    public class ManualImportStopped : CompositePresentationEvent<object>
    {
    }

    /// <summary>Published after the players' statistics have been cleared.</summary>
    public class StatisticsCleared : CompositePresentationEvent<object>
    {
    }

    /// <summary>Published after the first auto-import pass, with the number of hands it imported.</summary>
    public class InitialAutoImportIterationCompleted : CompositePresentationEvent<int>
    {
    }
}
