namespace ZenreVex.Common
{
    /// <summary>
    /// Follows a drag in the editor from its start through each move to its end.
    /// </summary>
    public interface IDragObserver
    {
        void OnDragStarted();

        void OnDragDelta();

        void OnDragCompleted();
    }
}
