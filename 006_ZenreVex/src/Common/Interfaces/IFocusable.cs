namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item that can hold the focus of its page.
    /// </summary>
    public interface IFocusable
    {
        bool IsFocused { get; set; }
    }

    /// <summary>
    /// An item focusable among items of its own type T.
    /// </summary>
    public interface IFocusable<T> : IFocusable
    {
    }
}
