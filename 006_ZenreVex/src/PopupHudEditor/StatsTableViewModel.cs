/*
 * Keeps the editor's view of one stats table: the cell view models, the row and column counts, the
 * selected, focused and highlighted cells, and the flag for showing the table in the HUD. The
 * constructor builds the collections, subscribes to selection changes, sets up the commands and
 * then loads the StatsTable model through SetModel. GetModel writes the current state back into a
 * model and works out ShowOnHero from the rebuilt cells. Events report focus moving between cells
 * and cells joining or leaving the table. RaiseCellAddedOrRemoved picks which of these to raise by
 * looking at Cells, so it must run after the collection has changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public event Action<StatsTableCellViewModel> PreviewCellDeleted;
        public event Action<StatsTableCellViewModel> GotFocusedCell;
        public event Action<StatsTableCellViewModel> LostFocusedCell;
        public event Action<StatsTableCellViewModel> CellAdded;
        public event Action<StatsTableCellViewModel> CellRemoved;
        /// <summary>
        /// Shared with every cell view model this table creates, so the table's edits and its
        /// cells' edits go to the same undo history.
        /// </summary>
        public readonly UndoRedoManager UndoRedoManager;

        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent = null)
            : base(model, false, parent)
        {
            // Assigned first, because SetModel below builds cell view models that are given this
            // manager.
            UndoRedoManager = undoRedoManager;
            // Both collections must exist before SetModel, since loading the model adds a cell
            // view model for each model cell.
            Cells = new ObservableCollection<StatsTableCellViewModel>();
            SelectedCells = new ObservableCollection<StatsTableCellViewModel>();
            // Any add, remove or reset of the selection runs OnSelectedCellsCollectionChanged,
            // including changes made by the commands.
            SelectedCells.CollectionChanged += OnSelectedCellsCollectionChanged;
            HighlightedCells = new List<StatsTableCellViewModel>();
            InitializeCommands();
            SetModel(model);
        }

        /// <summary>
        /// Cells highlighted by the last drag-over of a postflop diagram.
        /// </summary>
        private List<StatsTableCellViewModel> dragOverHighlightedCells = new List<StatsTableCellViewModel>();

        /// <summary>
        /// Re-entry guard of the alignment dialog handler.
        /// </summary>
        private bool isSettingAlignment;

        /// <summary>
        /// Runs before a cell leaves the table.
        /// </summary>
        private void RaisePreviewCellDeleted(StatsTableCellViewModel cell)
        {
            PreviewCellDeleted?.Invoke(cell);
        }

        /// <summary>
        /// Runs after a cell joined or left the table, and tells which of the two happened.
        /// </summary>
        private void RaiseCellAddedOrRemoved(StatsTableCellViewModel cell)
        {
            // Cells is checked as it is now, so calling this before the collection changes would
            // raise the wrong event, for example CellRemoved for a cell that is being added.
            if (Cells.Contains(cell))
                CellAdded?.Invoke(cell);
            else
                CellRemoved?.Invoke(cell);
        }

        private void Cell_DisplayOptionsChanged(StatsTableCellViewModel cell)
        {
            // The cell that changed is not used; the marker is recomputed from the whole
            // selection.
            UpdateDisplayOptionsMarkerOnSelection();
        }

        public List<StatsTableCellViewModel> UnmergeCells(StatsTableCellViewModel cell)
        {
            // Wraps the single cell in a one-element list and returns whatever the list overload
            // returns.
            return UnmergeCells(new List<StatsTableCellViewModel> { cell });
        }

        /// <summary>
        /// A loaded cell joins the table without an undo step.
        /// </summary>
        private void AddCell(StatsTableCell cell)
        {
            // The new cell view model gets this table as its parent and the shared undo manager.
            AddCell(new StatsTableCellViewModel(this, cell, UndoRedoManager, false), false);
        }

        public override void SetModel(StatsTable model)
        {
            // Cells is not cleared first, so the loaded cells are appended to any that are already
            // present, in model order.
            model.Cells.ForEach(AddCell);
            RowsCount = model.RowCount;
            ColumnsCount = model.ColumnCount;
            DisplayAsTableInHud = model.DisplayAsTableInHud;
        }

        public override StatsTable GetModel(StatsTable model)
        {
            // Replaces model.Cells with a new list in the same order as Cells, each cell written
            // into a fresh StatsTableCell.
            model.Cells = Cells.Select(c => c.GetModel(new StatsTableCell())).ToList();
            model.RowCount = RowsCount;
            model.ColumnCount = ColumnsCount;
            model.DisplayAsTableInHud = DisplayAsTableInHud;
            // Must run after Cells is rebuilt above, because it reads model.Cells. The table shows
            // on the hero whenever at least one of its cells is shown only on the hero.
            model.ShowOnHero = model.Cells.Any(c => c.ShowOnlyOnHero);
            return model;
        }

        public ObservableCollection<StatsTableCellViewModel> Cells
        {
            get { return _cells; }
            set { _cells = value; RaisePropertyChanged("Cells"); }
        }

        public int RowsCount
        {
            get => _rowsCount;
            set { _rowsCount = value; RaisePropertyChanged("RowsCount"); }
        }

        public int ColumnsCount
        {
            get => _columnsCount;
            set { _columnsCount = value; RaisePropertyChanged("ColumnsCount"); }
        }

        public ObservableCollection<StatsTableCellViewModel> SelectedCells
        {
            get => _selectedCells;
            set { _selectedCells = value; RaisePropertyChanged("SelectedCells"); }
        }

        public StatsTableCellViewModel FocusedCell
        {
            get => _focusedCell;
            set
            {
                var previousCell = _focusedCell;
                // If the same cell is assigned again, no focus event is raised, but
                // PropertyChanged still is.
                bool changed = _focusedCell != value;
                _focusedCell = value;
                // Moving focus straight from cell A to cell B raises only GotFocusedCell(B) and no
                // LostFocusedCell(A). LostFocusedCell is raised only when the new value is null,
                // and it reports the cell that was focused before.
                if (changed)
                {
                    if (value != null)
                    {
                        GotFocusedCell?.Invoke(value);
                    }
                    else
                    {
                        LostFocusedCell?.Invoke(previousCell);
                    }
                }
                RaisePropertyChanged("FocusedCell");
            }
        }
        /// <summary>
        /// A plain field with no change notification, created empty in the constructor, so a view
        /// bound to it is not told when it changes.
        /// </summary>
        public List<StatsTableCellViewModel> HighlightedCells;

        public AlignmentDialogViewModel AlignmentDialog
        {
            get { return _alignmentDialog; }
            set
            {
                _alignmentDialog = value;
                RaisePropertyChanged("AlignmentDialog");
            }
        }

        /// <summary>
        /// Like the other setters here, this stores the value and raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public bool IsSelectionEmpty
        {
            get => _isSelectionEmpty;
            set { _isSelectionEmpty = value; RaisePropertyChanged("IsSelectionEmpty"); }
        }

        public bool DisplayAsTableInHud
        {
            get => _displayAsTableInHud;
            set { _displayAsTableInHud = value; RaisePropertyChanged("DisplayAsTableInHud"); }
        }

        [UndoRedoTestIgnore]
        public double ActualWidth
        {
            get => _actualWidth;
            set { _actualWidth = value; RaisePropertyChanged("ActualWidth"); }
        }

        [UndoRedoTestIgnore]
        public double ActualHeight
        {
            get => _actualHeight;
            set { _actualHeight = value; RaisePropertyChanged("ActualHeight"); }
        }

        private List<StatsTableCellViewModel> _bufferedCells;
        private bool _isBufferedCut;
        private ObservableCollection<StatsTableCellViewModel> _cells;
        private int _rowsCount;
        private int _columnsCount;
        private ObservableCollection<StatsTableCellViewModel> _selectedCells;
        private StatsTableCellViewModel _focusedCell;
        private AlignmentDialogViewModel _alignmentDialog;
        bool _isSelectionEmpty = false;
        private bool _displayAsTableInHud;
        private double _actualWidth;
        private double _actualHeight;

        #region Commands
        /// <summary>
        /// These are filled in by InitializeCommands during construction; until that runs they are
        /// null.
        /// </summary>
        public ICommand DeleteRowCommand { get; set; }
        public ICommand DeleteColumnCommand { get; set; }
        public ICommand DeleteRowsCommand { get; set; }
        public ICommand DeleteColumnsCommand { get; set; }
        public ICommand AddColumnLeftCommand { get; set; }
        public ICommand AddColumnRightCommand { get; set; }
        public ICommand AddRowAboveCommand { get; set; }
        public ICommand AddRowBelowCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand CutCommand { get; set; }
        public ICommand PasteCommand { get; set; }
        public ICommand MergeCellsCommand { get; set; }
        public ICommand UnmergeCellsCommand { get; set; }
        /// <summary>
        /// Takes the Alignment to apply as its command parameter.
        /// </summary>
        public RelayCommand<Alignment> SetAlignmentCommand { get; set; }
        public ICommand CopyStyleCommand { get; set; }
        public ICommand PasteStyleCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        /// <summary>
        /// These two take the target cell as their command parameter.
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> CreateFilterCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CreateBadgeCommand { get; set; }
        #endregion
    }
}
