namespace ZenreVex.Common
{
    /// <summary> Content whose entity can be opened for editing. </summary>
    public interface IHasEditExecute
    {
        void EditExecute();
    }
}
