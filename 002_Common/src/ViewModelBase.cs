namespace Common
{
    /// <summary>
    /// A view model in a tree of view models; Parent is the one above it.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject, IHasParent
    {
        public object Parent { get; set; }

        /// <summary> The model of the view model, as an object. </summary>
        public abstract object GetModelBase();
    }

    /// <summary>
    /// A view model over a model of type T: SetModel copies the model's values into the view model,
    /// GetModel writes the view model's values into a model and returns it.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
    {
        /// <summary> The model given to the constructor, which GetModel() writes into. </summary>
        public T Model { get; set; }

        /// <summary> A view model whose model comes later, through SetModel. </summary>
        protected ViewModelBase()
        {
        }

        protected ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            // A view model made without a model (null) is filled later by SetModel.
            if (setModel && model != null)
                SetModel(model);
        }

        public abstract void SetModel(T model);

        public abstract T GetModel(T model);

        public T GetModel()
        {
            return GetModel(Model);
        }

        public override object GetModelBase()
        {
            return GetModel();
        }
    }
}
