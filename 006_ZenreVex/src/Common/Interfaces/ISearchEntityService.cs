namespace ZenreVex.Common
{
    /// <summary> Search over the saved entities of one kind, registered in the workflow by CommonModule. </summary>
    public interface ISearchEntityService<T> where T : MultiEntity
    {
        /// <summary> The entity the user picks in the search dialog; null when it is cancelled. </summary>
        T ShowSearchDialog();
    }
}
