using System;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The grid in which the user picks the columns and rows of a new table.
    /// </summary>
    public class TableSizeSelectionGridViewModel : ObservableObject
    {
        public event EventHandler<TableSizeEventArgs> TableSizeSelected;

        public RelayCommand<TableSize> SelectTableSizeCommand => new RelayCommand<TableSize>(x => TableSizeSelected?.Invoke(this, new TableSizeEventArgs { TableSize = x }));
    }
}
