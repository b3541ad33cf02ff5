namespace ZenreVex.Common
{
    /// <summary>
    /// Makes the default value of its type.
    /// </summary>
    public interface IHasDefault<T>
    {
        T Default();
    }
}
