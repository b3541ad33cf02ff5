namespace ZenreVex.Common
{
    /// <summary> Content whose entity can be cloned and replaced by the clone; returns the clone. </summary>
    public interface IHasCloneAndReplaceExecute
    {
        object CloneAndReplaceExecute();
    }
}
