namespace Common
{
    /// <summary> A node of a tree of view models that knows the node above it. </summary>
    public interface IHasParent
    {
        object Parent { get; }
    }
}
