using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Editor of the entities of one kind: the open entities are in EntitiesPool. In dialog mode
    /// OK hands the selected entity back to the caller.
    /// </summary>
    public class MultiEntityEditorViewModel<TEntity, TViewModel> : ObservableObject
        where TEntity : MultiEntity
        where TViewModel : ViewModelBase<TEntity>
    {
        public ItemsPool<TViewModel> EntitiesPool { get; } = new ItemsPool<TViewModel>();

        public bool IsInDialogMode { get; set; }

        /// <summary> Raised by OK; the window that shows the editor closes on it. </summary>
        public event Action OkExecuted;

        public ICommand OkCommand => new RelayCommand(() => OkExecuted?.Invoke(), OnOkCanExecute);

        public ICommand SaveCommand => new RelayCommand(() => EntitiesPool.SelectedItem.GetModel().SaveEntity(), () => EntitiesPool.SelectedItem != null);

        public virtual bool OnOkCanExecute()
        {
            return IsInDialogMode && EntitiesPool.SelectedItem != null;
        }
    }
}
