namespace ZenreVex.Common
{
    /// <summary>
    /// Tells whether it still holds its default values.
    /// </summary>
    public interface IHasIsDefault
    {
        bool IsDefault();
    }
}
