namespace ZenreVex.Replayer
{
    /// <summary>
    /// Displays raw hand history text.
    /// </summary>
    public interface IShowHandHistoryService
    {
        /// <summary>
        /// When showOnTop is true the window stays above other windows.
        /// </summary>
        void ShowHandHistory(string hh, bool showOnTop = false);
    }
}
