/*
 * Wraps an entity with a selection flag for binding, and tells an optional observer and then bound
 * views each time the flag actually changes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace ZenreVex.Common
{
    public class SelectableEntityViewModel<T> : global::Common.ObservableObject
    {
        private readonly ISelectableEntityViewModelObserver<T> observer;
        private T entity;

        private bool isSelected;

        public T Entity
        {
            get { return entity; }
            set { entity = value; }
        }

        public SelectableEntityViewModel(T entity, bool isSelected, ISelectableEntityViewModelObserver<T> observer)
        {
            // This is set before the observer is stored, so the initial selection never reaches
            // the observer.
            IsSelected = isSelected;
            Entity = entity;
            this.observer = observer;
        }

        public bool IsSelected
        {
            get { return isSelected; }

            set
            {
                // Setting the same value raises nothing.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                // The observer hears of the change before PropertyChanged is raised.
                observer?.OnSelectedChanged(this);
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
