using System.Collections.ObjectModel;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The entities open in an editor, one of them selected. A change of selection is published as
    /// SelectedItemChangedInItemsPool&lt;T&gt;.
    /// </summary>
    public class ItemsPool<T> : ObservableObject where T : class
    {
        public ObservableCollection<T> Items { get; } = new ObservableCollection<T>();

        private T selectedItem;
        public T SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem == value)
                    return;
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                if (value != null)
                    Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<T>>().Publish(value);
            }
        }
    }
}
