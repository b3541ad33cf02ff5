namespace ZenreVex.Common
{
    /// <summary> Content whose entity can be cloned; returns the clone. </summary>
    public interface IHasCloneExecute
    {
        object CloneExecute();
    }
}
