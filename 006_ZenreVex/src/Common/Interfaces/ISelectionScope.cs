namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that decides what a click on one of its items selects (see SelectableController).
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }
}
