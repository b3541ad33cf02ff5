namespace ZenreVex.Common
{
    /// <summary> The dialogs over multi-entities, registered in the workflow by CommonModule. </summary>
    public interface IMultiEntityDialogService
    {
    }
}
