using Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Tells whether a manual import is running, following the ManualImportStarted and
    /// ManualImportStopped events.
    /// </summary>
    public class ImportStateProvider
    {
        public bool IsManualImportRunning { get; private set; }

        public ImportStateProvider()
        {
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(_ => IsManualImportRunning = true);
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(_ => IsManualImportRunning = false);
        }
    }
}
