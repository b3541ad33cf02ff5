namespace ZenreVex.Common
{
    /// <summary> Told when the selection flag of a SelectableEntityViewModel changes. </summary>
    public interface ISelectableEntityViewModelObserver<T>
    {
        void OnSelectedChanged(SelectableEntityViewModel<T> item);
    }
}
