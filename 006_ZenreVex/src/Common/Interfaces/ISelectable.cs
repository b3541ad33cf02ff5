namespace ZenreVex.Common
{
    /// <summary>
    /// An item that can be selected in a list, tree or editor page.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// An item selectable among items of its own type T.
    /// </summary>
    public interface ISelectable<T> : ISelectable
    {
    }
}
