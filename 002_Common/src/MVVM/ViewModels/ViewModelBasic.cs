namespace Common.MVVM.ViewModels
{
    /// <summary>
    /// A view model that edits a model in place: SetModel takes the model in, ApplyChanges writes the
    /// edits back to Model.
    /// </summary>
    public abstract class ViewModelBasic<T> : ObservableObject
    {
        public T Model { get; set; }

        public abstract void SetModel(T model);

        public abstract void ApplyChanges();
    }
}
