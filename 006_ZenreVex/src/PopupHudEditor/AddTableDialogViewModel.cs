/*
 * Lets a dialog add a table to the IAddTable owner given at construction, either from a size
 * picked in a selection grid or from one of the recently added sizes. The recent sizes are loaded
 * from the config at construction. A newly picked size is put at the front of that list, the list
 * is trimmed to the configured maximum, and the list is written back to the config and saved
 * before the table is added. The two previous-table commands reuse the first and second recent
 * sizes.
 */
using Common;
using ZenreVex.Common;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
  public class AddTableDialogViewModel : ObservableObject
  {
    private readonly IAddTable addTable;
    /// <summary>
    /// Read once when the view model is created, so a later change to the config value does not
    /// change the cap for this dialog.
    /// </summary>
    private int maxRecentTables = ConfigPopupHudEditor.I.MaxTableSize.Value;

    private TableSizeSelectionGridViewModel tableSizeDialog;
    private ObservableCollection<TableSize> lastTableSizes;

    /// <summary>
    /// Tables are added to the given owner; the recent sizes come from the config.
    /// </summary>
    public AddTableDialogViewModel(IAddTable addTable)
    {
      this.addTable = addTable;
      LastTableSizes = ConfigPopupHudEditor.I.LastAddedTableSizes.ToObservableCollection();
      TableSizeDialog = new TableSizeSelectionGridViewModel();
      TableSizeDialog.TableSizeSelected += OnTableSizeSelected;
      AddLastTableSizeCommand = new RelayCommand<TableSize>(AddLastTableSize);
      // The index is only used after the can-execute check confirms the list has that many
      // entries; with one recent size, the second command stays disabled.
      AddFirstPreviousTableCommand = new RelayCommand(() => AddLastTableSize(LastTableSizes[0]), () => LastTableSizes.Count > 0);
      AddSecondPreviousTableCommand = new RelayCommand(() => AddLastTableSize(LastTableSizes[1]), () => LastTableSizes.Count > 1);
    }

    public ICommand AddFirstPreviousTableCommand { get; set; }

    public ICommand AddSecondPreviousTableCommand { get; set; }

    public TableSizeSelectionGridViewModel TableSizeDialog
    {
      get
      {
        return tableSizeDialog;
      }
      set
      {
        tableSizeDialog = value;
        RaisePropertyChanged("TableSizeDialog");
      }
    }

    public ObservableCollection<TableSize> LastTableSizes
    {
      get
      {
        return lastTableSizes;
      }
      set
      {
        lastTableSizes = value;
        RaisePropertyChanged("LastTableSizes");
      }
    }

    public RelayCommand<TableSize> AddLastTableSizeCommand { get; set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddTable(int columns, int rows)
    {
      addTable.AddTable(columns, rows);
    }

    private void OnTableSizeSelected(object sender, TableSizeEventArgs e)
    {
      // A size that is already in the list is added as-is, without moving it to the front or
      // saving the config.
      if (LastTableSizes.Contains(e.TableSize))
      {
        AddTable(e.TableSize.Columns, e.TableSize.Rows);
        return;
      }
      LastTableSizes.Insert(0, e.TableSize);
      // At most one entry is dropped per pick; with a cap of 5 and 5 entries, inserting a sixth
      // removes the oldest one at the end.
      if (LastTableSizes.Count > maxRecentTables)
      {
        LastTableSizes.Remove(LastTableSizes.Last());
      }
      // The config gets its own list copy and is saved before the table is added.
      ConfigPopupHudEditor.I.LastAddedTableSizes = LastTableSizes.ToList();
      ConfigPopupHudEditor.I.Save();
      AddTable(e.TableSize.Columns, e.TableSize.Rows);
    }

    private void AddLastTableSize(TableSize p)
    {
      AddTable(p.Columns, p.Rows);
    }
  }
}
