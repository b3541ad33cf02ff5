using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The entity chosen for a setting; with withEmptyEntity the choice may be none (null).
    /// </summary>
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        private T selectedEntity;

        /// <summary>
        /// Raised with the chosen entity's name when the choice changes.
        /// </summary>
        public event Action<string> DescriptionChanged;

        public SelectableMultiEntityViewModel(T model, bool withEmptyEntity = false, object parent = null) : base(model, true, parent)
        {
        }

        public T SelectedEntity
        {
            get { return selectedEntity; }
            set
            {
                selectedEntity = value;
                RaisePropertyChanged(nameof(SelectedEntity));
                DescriptionChanged?.Invoke(value?.Name);
            }
        }

        public override void SetModel(T model)
        {
            SelectedEntity = model;
        }

        public override T GetModel(T model)
        {
            return SelectedEntity;
        }

        /// <summary>
        /// The chosen entity's id, 0 when none is chosen.
        /// </summary>
        public int GetId()
        {
            return SelectedEntity?.Id ?? 0;
        }
    }
}
