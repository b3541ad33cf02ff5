namespace ZenreVex.Import
{
    /// <summary>
    /// Worker observer that is also told of each item an EnumerationWorker has handled.
    /// </summary>
    public interface IEnumerationWorkerObserver<T> : IWorkerObserver
    {
        void OnItemHandled(T item);
    }
}
