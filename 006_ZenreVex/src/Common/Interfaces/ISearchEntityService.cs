namespace ZenreVex.Common
{
    /// <summary> Search over the saved entities of one kind, registered in the workflow by CommonModule. </summary>
    public interface ISearchEntityService<T> where T : MultiEntity
    {
    }
}
