namespace ZenreVex.Common
{
    /// <summary>
    /// Content that shows one entity, named by its id.
    /// </summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; set; }
    }

    /// <summary>
    /// Content whose EntityId names an entity of type T.
    /// </summary>
    public interface IMultiEntityContainer<T> : IMultiEntityContainer
    {
    }
}
