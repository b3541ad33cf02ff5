namespace ZenreVex.Common
{
    /// <summary>
    /// An item that can be dragged; names the data it carries.
    /// </summary>
    public interface IDragSource
    {
        object GetDragData();
    }
}
