namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item whose display options marker can be hidden.
    /// </summary>
    public interface IHasIsDisplayOptionsHidden
    {
        bool IsDisplayOptionsHidden { get; set; }
    }
}
