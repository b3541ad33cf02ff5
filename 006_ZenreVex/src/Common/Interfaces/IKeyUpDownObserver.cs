namespace ZenreVex.Common
{
    /// <summary>
    /// A list dialog's view model, told when the arrow keys move the selection down or up.
    /// </summary>
    public interface IKeyUpDownObserver
    {
        void OnKeyArrowDownDown();

        void OnKeyArrowUpDown();
    }
}
