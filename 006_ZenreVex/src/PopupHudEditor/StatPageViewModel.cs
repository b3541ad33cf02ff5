/*
 * Acts as the view model for one stat page of a popup HUD editor. It keeps an ordered list of item
 * view models that it builds from a StatPage model and writes back through GetModel. Commands
 * create tabs, notes, tables, preflop diagrams and hands containers at a point or centred on
 * VisibleAreaCenter, and paste, delete, copy and mass-edit items. Every insert and remove goes
 * through InsertItem and RemoveItem, which push undo operations and hook or unhook item and table
 * events. Selection is tracked in _selectedItems and in the FocusedElement, FocusedCell and
 * FocusedStatsTable chain; OnSelectionInitiated applies click, Ctrl and Shift rules while
 * _selectionOngoing keeps the event handlers from applying the same changes twice. ClearSelection
 * always starts at the root page and recurses into the selected pages of nested popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using static Common.LinqExtensions;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageViewModel : ViewModelBase<StatPage>, IDropReceiver<DragInfo>, IUndoRedoScope, IFocusable, ISelectionScope, IParent, IAddTable, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope, IDoubleClickObserver
    {
        /// <summary>
        /// Static, so every page shares it. When two or more selected entries carry display
        /// options, SelectedPropertiesProvider points here, and the DisplayOptions model it holds
        /// is what mass apply and mass replace copy onto each selected provider.
        /// </summary>
        public static DefaultDisplayOptionsProvider DefaultDisplayOptionsProvider = new DefaultDisplayOptionsProvider();

        /// <summary>
        /// Selection set of this page; it can hold both page items and table cells, and duplicates
        /// are skipped when entries are added. Every change recomputes SelectedPropertiesProvider
        /// through SelectedItems_CollectionChanged.
        /// </summary>
        private ObservableCollection<ISelectable> _selectedItems = new ObservableCollection<ISelectable>();
        /// <summary>
        /// Anchor cell for Shift range selection. A plain click or a toggling click on a cell sets
        /// it, and a later Shift click in the same table selects the rectangle between the anchor
        /// and the clicked cell.
        /// </summary>
        private StatsTableCellViewModel _tableSelectionFromCell;
        /// <summary>
        /// True only while OnSelectionInitiated runs. ItemOnSelected, ItemOnUnselected and
        /// TableCellOnGotFocus check it so that the IsSelected and focus changes made by that
        /// method are not handled a second time through item and table events.
        /// </summary>
        private bool _selectionOngoing;
        private string _title;
        private ObservableCollection<StatPageItemViewModel> _statPageItems;
        private Point _visibleAreaCenter;
        private StatsTableViewModel _selectedStatsTable;
        private StatsTableViewModel _focusedStatsTable;
        private StatPageItemViewModel _selectedStatPageItem;
        private object _selectedPropertiesProvider;
        private bool _isSelected;
        private bool _wantsReceiveItem = true;
        private IFocusable _focusedElement;
        private StatsTableCellViewModel _focusedCell;
        private bool _isHeaderInEditMode;
        private AddTableDialogViewModel _addTableDialog;
        private Point _contextMenuOpenPoint;
        /// <summary>
        /// Mirrors StatPageItems.Count == 0 and is kept current by StatPageItems_CollectionChanged.
        /// </summary>
        private bool _isItemsCollectionEmpty;

        public UndoRedoManager UndoRedoManager { get; set; }

        public StatPageViewModel(StatPage model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            // Assigned before SetModel because the factory passes this manager to every item view
            // model it builds.
            this.UndoRedoManager = undoRedoManager;
            // The collection and its CollectionChanged handler must exist before SetModel adds the
            // loaded items, so that the empty flag tracks them.
            this.StatPageItems = new ObservableCollection<StatPageItemViewModel>();
            this.StatPageItems.CollectionChanged += this.StatPageItems_CollectionChanged;
            this._selectedItems.CollectionChanged += this.SelectedItems_CollectionChanged;
            this.AddTableDialog = new AddTableDialogViewModel(this);
            this.InitializeCommands();
            this.SetModel(model);
            // Set explicitly because a model with no items raises no CollectionChanged event, and
            // the flag would otherwise keep its default of false.
            this.IsItemsCollectionEmpty = this.StatPageItems.Count == 0;
        }

        public event Action<StatPageViewModel> Selected;
        public event Action<StatPageViewModel> Unselected;

        /// <summary>
        /// Builds one view model per model item through the factory and appends it with pushUndo
        /// false, so loading a page leaves nothing on the undo stack. Items are appended after any
        /// items already present; none are replaced.
        /// </summary>
        public override void SetModel(StatPage model)
        {
            this.Title = model.Title;
            model.StatPageItems.
                Select(a => StatPageItemViewModelFactory.GetViewModel(a, UndoRedoManager, this)).
                ForEach(a => this.AddItem(a, false));
        }

        /// <summary>
        /// Writes the title and a new list of item models, in the current display order of
        /// StatPageItems, into the passed model and returns that same instance.
        /// </summary>
        public override StatPage GetModel(StatPage model)
        {
            model.Title = this.Title;
            model.StatPageItems = this.StatPageItems.Select(x => x.GetModel()).ToList();
            return model;
        }

        public string Title
        {
            get { return this._title; }
            set
            {
                this._title = value;
                this.RaisePropertyChanged(nameof(Title));
            }
        }

        public ObservableCollection<StatPageItemViewModel> StatPageItems
        {
            get { return this._statPageItems; }
            set
            {
                this._statPageItems = value;
                this.RaisePropertyChanged(nameof(StatPageItems));
            }
        }

        /// <summary>
        /// Null when the page has no items.
        /// </summary>
        public StatPageItemViewModel FirstItem => this.StatPageItems.FirstOrDefault();

        public Point VisibleAreaCenter
        {
            get { return this._visibleAreaCenter; }
            set
            {
                this._visibleAreaCenter = value;
                this.RaisePropertyChanged(nameof(VisibleAreaCenter));
            }
        }

        public StatsTableViewModel SelectedStatsTable
        {
            get { return this._selectedStatsTable; }
            set
            {
                this._selectedStatsTable = value;
                this.RaisePropertyChanged(nameof(SelectedStatsTable));
            }
        }

        public StatsTableViewModel FocusedStatsTable
        {
            get { return this._focusedStatsTable; }
            set
            {
                this._focusedStatsTable = value;
                this.RaisePropertyChanged(nameof(FocusedStatsTable));
            }
        }

        public StatPageItemViewModel SelectedStatPageItem
        {
            get { return this._selectedStatPageItem; }
            set
            {
                this._selectedStatPageItem = value;
                this.RaisePropertyChanged(nameof(SelectedStatPageItem));
            }
        }

        public object SelectedPropertiesProvider
        {
            get { return this._selectedPropertiesProvider; }
            set
            {
                this._selectedPropertiesProvider = value;
                this.RaisePropertyChanged(nameof(SelectedPropertiesProvider));
            }
        }

        public bool WantsReceiveItem
        {
            get { return this._wantsReceiveItem; }
            set
            {
                this._wantsReceiveItem = value;
                this.RaisePropertyChanged(nameof(WantsReceiveItem));
            }
        }

        /// <summary>
        /// When the value changes, null clears FocusedCell (and through it FocusedStatsTable), and
        /// a table cell becomes FocusedCell. Any other focusable leaves FocusedCell as it was.
        /// PropertyChanged is raised even when the value is the same.
        /// </summary>
        public IFocusable FocusedElement
        {
            get { return this._focusedElement; }
            set
            {
                var changed = this._focusedElement != value;
                this._focusedElement = value;

                if (changed)
                {
                    if (value == null)
                        this.FocusedCell = null;
                    else if (value is StatsTableCellViewModel)
                        this.FocusedCell = (StatsTableCellViewModel) value;
                }

                this.RaisePropertyChanged(nameof(FocusedElement));
            }
        }

        /// <summary>
        /// Keeps FocusedStatsTable in step with the focused cell: it becomes the cell's
        /// ParentTable, or null when the cell is cleared.
        /// </summary>
        public StatsTableCellViewModel FocusedCell
        {
            get { return this._focusedCell; }
            set
            {
                this._focusedCell = value;

                if (value == null)
                    this.FocusedStatsTable = null;
                else
                {
                    this.FocusedStatsTable = value.ParentTable;
                }

                this.RaisePropertyChanged(nameof(FocusedCell));
            }
        }

        /// <summary>
        /// Selected or Unselected is raised only when the value actually flips, so setting the same
        /// value twice raises neither event.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                var changed = _isSelected != value;
                _isSelected = value;

                if (changed)
                {
                    if (value)
                        this.Selected(this);
                    else
                        this.Unselected(this);
                }

                this.RaisePropertyChanged(nameof (IsSelected));
            }
        }

        /// <summary>
        /// Maps focus onto selection, so focusing this page through IFocusable selects it and
        /// raises Selected.
        /// </summary>
        public bool IsFocused
        {
            get { return IsSelected; }
            set { IsSelected = value; }
        }

        public bool IsHeaderInEditMode
        {
            get { return _isHeaderInEditMode; }
            set
            {
                _isHeaderInEditMode = value;
                this.RaisePropertyChanged(nameof(IsHeaderInEditMode));
            }
        }

        public AddTableDialogViewModel AddTableDialog
        {
            get { return _addTableDialog; }
            set
            {
                this._addTableDialog = value;
                this.RaisePropertyChanged(nameof(AddTableDialog));
            }
        }

        public Point ContextMenuOpenPoint
        {
            get { return this._contextMenuOpenPoint; }
            set
            {
                this._contextMenuOpenPoint = value;
                this.RaisePropertyChanged(nameof(ContextMenuOpenPoint));
            }
        }

        public bool IsItemsCollectionEmpty
        {
            get { return _isItemsCollectionEmpty; }
            set
            {
                this._isItemsCollectionEmpty = value;
                this.RaisePropertyChanged(nameof(IsItemsCollectionEmpty));
            }
        }

        /// <summary>
        /// Looked up through the parent chain on every read; RemoveItem allows for the result being
        /// null.
        /// </summary>
        public EditorViewModel Editor => this.FindParent<EditorViewModel>();

        public RelayCommand<Point> AddNotesContainerCommands { get; set; }
        public RelayCommand<Point> AddPreflopDiagramCommand { get; set; }
        public RelayCommand<Point> AddHandsContainerCommand { get; set; }
        public RelayCommand<Point> AddTabsCommand { get; set; }
        public RelayCommand<CreateTableCommandParameter> CreateTableCommand { get; set; }
        public RelayCommand<CreateTableCommandParameter> CreateTableInCenterCommand { get; set; }
        public RelayCommand AddTabsInCenterCommand { get; set; }
        public RelayCommand AddNotesContainerInCenterCommand { get; set; }
        public RelayCommand AddPreflopDiagramInCenterCommand { get; set; }
        public RelayCommand AddHandsContainerInCenterCommand { get; set; }
        public RelayCommand<StatPageItemViewModel> DeleteItemCommand { get; set; }
        public ICommand DeleleSelectedItemsCommand { get; set; }
        public ICommand CopySelectedItemsCommand { get; set; }

        public RelayCommand MassApplyDisplayOptionsCommand { get; set; }

        public RelayCommand MassReplaceDisplayOptionsCommand { get; set; }

        public ICommand CopyPageCommand { get; set; }
        public RelayCommand<Point> PasteCommand { get; set; }

        /// <summary>
        /// Both properties build a new command object each time they are read.
        /// </summary>
        public ICommand RenameCommand => new RelayCommand(() => IsHeaderInEditMode = true);
        public ICommand MassCloneCommand => new RelayCommand(this.MassCloneExecute, CanMassCloneExecute);

        private void InitializeCommands()
        {
            // The point is the top-left corner of an 800 by 600 item that holds a new popup with
            // one tab. UnselectAllAndAddItem clears the selection and pushes an undo step; setting
            // IsSelected then makes the new item SelectedStatPageItem and adds it to
            // _selectedItems through ItemOnSelected.
            this.AddTabsCommand = new RelayCommand<Point>(a => this.UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
            {
                Bounds =
                    new Rect
                    {
                        X = a.X,
                        Y = a.Y,
                        Width = 800,
                        Height = 600
                    }
            }, this.CreateTabs(), this.UndoRedoManager, this)).IsSelected = true);

            // The offsets are half of the 800 by 600 tab size, so the new item is centred on
            // VisibleAreaCenter.
            this.AddTabsInCenterCommand = new RelayCommand(() => this.AddTabsCommand.Execute(this.VisibleAreaCenter.Shift(-400, -300)));


            // Same creation path as the tabs command, with a 400 by 300 notes container.
            this.AddNotesContainerCommands = new RelayCommand<Point>(a => UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
            {
                Bounds = new Rect
                {
                    X = a.X,
                    Y = a.Y,
                    Width = 400,
                    Height = 300
                }
            }, new NotesContainerViewModel(new NotesContainer(),null), UndoRedoManager, this)).IsSelected = true);

            // The offsets of -200 and -150 are half of the 400 by 300 notes size.
            this.AddNotesContainerInCenterCommand = new RelayCommand(() => this.AddNotesContainerCommands.Execute(this.VisibleAreaCenter.Shift(-200, -150)));

            // Width and height are NaN, so no size is fixed here. The table starts with the
            // requested column and row counts and an empty cell array; CreateTableInCenter
            // estimates the size separately for centring.
            this.CreateTableCommand = new RelayCommand<CreateTableCommandParameter>(a => UnselectAllAndAddItem(new StatsTablePageItemViewModel(new StatPageItem
            {
                Bounds = new Rect()
                {
                    X = a.Point.X,
                    Y = a.Point.Y,
                    Width = Double.NaN,
                    Height = Double.NaN
                }
            }, new StatsTableViewModel(new StatsTable(a.TableSize.Columns, a.TableSize.Rows, new StatsTableCell[]{}), UndoRedoManager), 
            UndoRedoManager, this)).IsSelected = true);

            // Centres a table by first estimating its size; see CreateTableInCenter.
            this.CreateTableInCenterCommand = new RelayCommand<CreateTableCommandParameter>(this.CreateTableInCenter);

            // The diagram size id comes from ConfigPreflopDiagram's last created size, and the
            // bounds size is left as NaN just as for tables.
            this.AddPreflopDiagramCommand = new RelayCommand<Point>(a => this.UnselectAllAndAddItem(new PreflopDiagramPageItemViewModel(new StatPageItem
            {
                Bounds = new Rect()
                {
                    X = a.X,
                    Y = a.Y,
                    Width = Double.NaN,
                    Height = Double.NaN
                }
            }, new PreflopDiagramViewModel(new PreflopDiagramOptions { SizeId = ConfigPreflopDiagram.I.LastCreatedDiagramSizeId }, this.UndoRedoManager), UndoRedoManager, this)).IsSelected = true);

            this.AddPreflopDiagramInCenterCommand = new RelayCommand(() =>
            {
                // Offsets are half the edge of the last created diagram size, which centres a
                // square of that edge: an edge of 300 shifts the point by -150 in both directions.
                this.AddPreflopDiagramCommand.Execute(this.VisibleAreaCenter.Shift(-DataView.PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2,
                    -DataView.PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2));
            });
            
            // Hands container item of 600 by 600 placed with its top-left at the given point.
            this.AddHandsContainerCommand = new RelayCommand<Point>(a => this.UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
            {
                Bounds = new Rect
                {
                    X = a.X,
                    Y = a.Y,
                    Width = 600,
                    Height = 600
                }
            }, new HandsContainerViewModel(new HandsContainer(), UndoRedoManager), UndoRedoManager, this)).IsSelected = true);

            // The offsets of -300 and -300 are half of the 600 by 600 hands container size.
            this.AddHandsContainerInCenterCommand = new RelayCommand(() => this.AddHandsContainerCommand.Execute(this.VisibleAreaCenter.Shift(-300, -300)));
            
            // Enabled only for a non-null item while at most one item is selected. From two
            // selected items on, DeleleSelectedItemsCommand is the enabled one, so the two
            // commands split the cases.
            this.DeleteItemCommand = new RelayCommand<StatPageItemViewModel>(this.RemoveItem, a => a != null && this.StatPageItems.Count(x => x.IsSelected) <= 1);

            this.DeleleSelectedItemsCommand = new RelayCommand(this.DeleteSelectedItemsExecute, () => this.StatPageItems.CountAtLeast(2, x => x.IsSelected));

            // Stores the selected top-level items as a List in the shared buffer, which is exactly
            // the type PasteCommand checks for. Paste clones the models at paste time, so later
            // edits to the originals show up in a paste.
            this.CopySelectedItemsCommand = new RelayCommand(() => Common.Buffer.SetData(this.StatPageItems.Where(x => x.IsSelected).ToList()), () => this.StatPageItems.Any(x => x.IsSelected));
            
            this.MassApplyDisplayOptionsCommand = new RelayCommand(this.MassApplyDisplayOptionsExecute, this.HasMultipleSelection);
            this.MassReplaceDisplayOptionsCommand = new RelayCommand(this.MassReplaceDisplayOptionsExecute, this.HasMultipleSelection);

            // Stores the page itself; PasteCommand's check accepts only a List of items, so this
            // data does not enable it.
            this.CopyPageCommand = new RelayCommand(() => Common.Buffer.SetData(this));
            this.PasteCommand = new RelayCommand<Point>(this.Paste, a => Common.Buffer.HasData<List<StatPageItemViewModel>>());
        }

        /// <summary>
        /// One transaction groups all removals and cell clears. GetAllItems also yields items on
        /// the selected pages of nested popups, so each item is removed from the page it belongs
        /// to. ToList takes a snapshot because RemoveItem changes StatPageItems while the query
        /// would still be running.
        /// </summary>
        private void DeleteSelectedItemsExecute()
        {
            using (var t = new UndoTransaction(this.UndoRedoManager, nameof (StatPageViewModel) + '.' + nameof (DeleteSelectedItemsExecute)))
            {
                (from a in this.GetAllItems()
                    where a.IsSelected
                    select a).ToList().ForEach(x => x.FindParent<StatPageViewModel>().RemoveItem(x));

                // After the removals, each remaining table on this page and on nested selected
                // pages clears the contents of its selected cells.
                this.GetAllItems().Select(x => x.Content).OfType<StatsTableViewModel>().ForEach(x => x.ClearCells(x.SelectedCells));
            }
        }

        /// <summary>
        /// Each buffered item's model is cloned with CloneByProto and wrapped by the factory, so
        /// pasted items share no model with the originals. All of them are placed at the same
        /// point, and the current selection is not cleared, so earlier selected items stay selected
        /// next to the pasted ones.
        /// </summary>
        private void Paste(Point a)
        {
            var t = Common.Buffer.GetData<List<StatPageItemViewModel>>();

            if (t == null)
                return;

            using (var transaction = new UndoTransaction(this.UndoRedoManager, "Paste Items"))
            {
                foreach (var x in t)
                {
                    var y = StatPageItemViewModelFactory.GetViewModel(x.GetModel().CloneByProto(), this.UndoRedoManager, this);

                    y.Bounds.Y = a.Y;
                    y.Bounds.X = a.X;

                    // AddItem pushes an undo step for each item inside the transaction, and
                    // setting IsSelected adds the item to _selectedItems through ItemOnSelected.
                    this.AddItem(y).IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Unlike mass apply, this merges: each provider's current options model runs
        /// ReplaceOptions with the defaults, and the result is cloned and set through
        /// UndoRedoHelper so that every change can be undone as part of one transaction.
        /// </summary>
        private void MassReplaceDisplayOptionsExecute()
        {

            var displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();

            var TablesToAffectHandling = new List<StatsTableViewModel>();

            using (var transaction = new UndoTransaction(UndoRedoManager, "Mass replace display options"))
            {
                foreach (var x in GetSelectedDisplayOptionsProviders())
                {
                    UndoRedoHelper.SetModel(x.DisplayOptions, x.DisplayOptions.GetModel().ReplaceOptions(displayOptions).CloneByProto(), UndoRedoManager, new ObjectCopierProto());

                    // A table is listed once even when several of its cells changed.
                    if (x is StatsTableCellViewModel tableCell)
                    {
                        TablesToAffectHandling.AddIfNotContains(tableCell.ParentTable);
                    }
                }
            }

            // Runs after the transaction is disposed, refreshing the display options marker once
            // per affected table.
            TablesToAffectHandling.ForEach(x => x.UpdateDisplayOptionsMarkerOnSelection());
        }

        private void MassApplyDisplayOptionsExecute()
        {
            var displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();

            var TablesToAffectHandling = new List<StatsTableViewModel>();

            using (var transaction = new UndoTransaction(UndoRedoManager, "Mass apply display options"))
            {
                foreach (var x in GetSelectedDisplayOptionsProviders())
                {
                    // Overwrites each provider's options with its own clone of the default
                    // options, so no two providers share one options object.
                    UndoRedoHelper.SetModel(x.DisplayOptions, displayOptions.CloneByProto(), UndoRedoManager, new ObjectCopierProto());

                    if (x is StatsTableCellViewModel tableCell)
                    {
                        TablesToAffectHandling.AddIfNotContains(tableCell.ParentTable);
                    }
                }
            }

            TablesToAffectHandling.ForEach(x => x.UpdateDisplayOptionsMarkerOnSelection());
        }

        /// <summary>
        /// Centres the table on VisibleAreaCenter using its estimated size: an estimate of 200 by
        /// 100 with the centre at (500, 400) gives a top-left corner of (400, 350). It then goes
        /// through CreateTableCommand, the same path as creating a table at a point.
        /// </summary>
        private void CreateTableInCenter(CreateTableCommandParameter p)
        {
            var tableSize = StatsTableViewModel.GetEstimatedTableSize(p.TableSize.Columns, p.TableSize.Rows);

            var pointToCreate = VisibleAreaCenter.Shift(-tableSize.Width / 2, -tableSize.Height / 2);

            this.CreateTableCommand.Execute(new CreateTableCommandParameter(pointToCreate.X,  pointToCreate.Y, p.TableSize.Columns, p.TableSize.Rows));
        }

        /// <summary>
        /// True when any selected top-level item holds a filter container or mass-cloneable
        /// content.
        /// </summary>
        private bool CanMassCloneExecute()
        {
            return StatPageItems.Any(statPageItem => statPageItem.IsSelected && (statPageItem.Content is IFilterContainer || statPageItem.Content is IMassCloneable));
        }

        private void MassCloneExecute()
        {
            // Collects the distinct filter ids of selected items whose content is a filter
            // container, plus those of filter-container cells inside selected tables, and shows
            // the mass clone dialog for them. A null result means the dialog was cancelled.
            var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(StatPageItems.Where(statPageItem => statPageItem.IsSelected)
                .Select(x => x.Content)
                .OfType<IFilterContainer>().Select(a => a.FilterId).Union(
                    StatPageItems.Where(statPageItem => statPageItem.IsSelected)
                        .Select(x => x.Content).OfType<StatsTableViewModel>().SelectMany(x => x.Cells).Select(x => x.Content).OfType<IFilterContainer>().Select(a => a.FilterId)).Distinct().ToList());

            if (dialogResult != null)
            {
                var massCloneHelper = new MassCloneHelper();

                // One MassCloneHelper is shared by all clones of this run. ToList clones every
                // selected item before any AddItem call changes StatPageItems; the originals stay,
                // and each clone pushes its own undo step because no transaction is opened here.
                StatPageItems.Where(statPageItem => statPageItem.IsSelected)
                    .Select(x => x.MassClone(dialogResult, this, massCloneHelper).Cast<StatPageItemViewModel>())
                    .ToList()
                    .ForEach(x => AddItem(x));
            }
        }

        /// <summary>
        /// This page's items plus, recursively, the items on the currently selected page of each
        /// popup item; pages of a popup that are not selected are left out. Union drops any
        /// duplicates.
        /// </summary>
        public IEnumerable<StatPageItemViewModel> GetAllItems()
        {
            return this.StatPageItems.
                Union(this.StatPageItems.Select(x=>x.Content).OfType<PopupViewModel>().Select(x=>x.SelectedStatPage).
                    NotNull().SelectMany(x=>x.GetAllItems()));
        }

        /// <summary>
        /// A new popup with a single page titled "new tab", parented to this page.
        /// </summary>
        public PopupViewModel CreateTabs()
        {
            return new PopupViewModel(new Popup{StatPages = new List<StatPage>{new StatPage{Title = "new tab"}}}, this);
        }

        /// <summary>
        /// Only entries of _selectedItems that carry display options, whether page items or table
        /// cells.
        /// </summary>
        public IEnumerable<IHasDisplayOptionsViewModel> GetSelectedDisplayOptionsProviders()
        {
            return this._selectedItems.OfType<IHasDisplayOptionsViewModel>();
        }

        /// <summary>
        /// ClearSelection runs first, so the new item becomes the only selection once the caller
        /// selects it.
        /// </summary>
        public StatPageItemViewModel UnselectAllAndAddItem(StatPageItemViewModel item, bool pushUndo = true)
        {
            this.ClearSelection();

            return this.AddItem(item, pushUndo);
        }

        public StatPageItemViewModel AddItem(StatPageItemViewModel item, bool pushUndo = true)
        {
            return this.InsertItem(item, this.StatPageItems.Count, pushUndo);
        }

        /// <summary>
        /// The undo step is pushed before the insert and removes this same item. Selection events
        /// are hooked for every item, and for table items the table's focus events are hooked too,
        /// so clicks and keys inside a table reach this page. Parent is set last.
        /// </summary>
        public StatPageItemViewModel InsertItem(StatPageItemViewModel item, int index, bool pushUndo = true)
        {
            if (pushUndo) this.UndoRedoManager.Push(new UndoRedoOperation<StatPageViewModel>(a => a.RemoveItem(item)), this, "");

            this.StatPageItems.Insert(index, item);

            item.Selected += this.ItemOnSelected;
            item.Unselected += this.ItemOnUnselected;

            if (item is StatsTablePageItemViewModel table)
            {
                table.Content.Cast<StatsTableViewModel>().GotFocusedCell += this.TableCellOnGotFocus;
                table.Content.Cast<StatsTableViewModel>().LostFocusedCell += this.TableCellOnLostFocus;
            }

            item.Parent = this;

            return item;
        }

        /// <summary>
        /// An item not on this page is ignored (IndexOf returns -1), so removing it twice does
        /// nothing the second time. The undo step reinserts the item at its old index, the item's
        /// events are unhooked, and the editor, when found, is told about the removal.
        /// </summary>
        public void RemoveItem(StatPageItemViewModel item)
        {
            var index = this.StatPageItems.IndexOf(item);

            if (index == -1) return;

            if (item is StatsTablePageItemViewModel table)
            {
                table.Content.Cast<StatsTableViewModel>().LostFocusedCell -= this.TableCellOnLostFocus;
            }

            this.UndoRedoManager.Push(new UndoRedoOperation<StatPageViewModel>(a => a.InsertItem(item, index)), this, "");
            this.StatPageItems.RemoveAt(index);

            item.Selected -= this.ItemOnSelected;
            item.Unselected -= this.ItemOnUnselected;

            if (item is StatsTablePageItemViewModel table1)
            {
                table1.Content.Cast<StatsTableViewModel>().GotFocusedCell -= this.TableCellOnGotFocus;
            }

            var editor = this.Editor;
            editor?.OnStatPageItemRemoved(item);
        }

        /// <summary>
        /// True with more than one selected item, more than one selected cell across top-level
        /// tables, or more than one of both combined. One selected cell alone gives t = 1 and
        /// false; one selected cell plus one selected item gives 1 + 1 = 2 and true.
        /// </summary>
        public bool HasMultipleSelection()
        {
            if (StatPageItems.Count(x => x.IsSelected) > 1)
                return true;

            var t = StatPageItems.OfType<StatsTablePageItemViewModel>().SelectMany(x => x.Content.Cast<StatsTableViewModel>().SelectedCells).Count();
            if (t > 1 || (t + this.StatPageItems.Count(a => a.IsSelected) > 1))
                return true;

            return false;
        }

        /// <summary>
        /// Accepts a drop only when the drag carries a page item.
        /// </summary>
        public bool OnDragOver(DragInfo obj)
        {
            return obj.GetData<StatPageItemViewModel>() != null;
        }

        /// <summary>
        /// Places the dropped item at the drop point, reparents it to this page, and adds and
        /// selects it with an undo step.
        /// </summary>
        public void Receive(DragInfo dragData)
        {
            var item = dragData.GetData<StatPageItemViewModel>();

            if (item != null)
            {
                item.Bounds.X = dragData.DropPoint.X;
                item.Bounds.Y = dragData.DropPoint.Y;

                item.Parent = this;

                this.AddItem(item).IsSelected = true;
            }
        }

        /// <summary>
        /// Assumes the page's parent is a popup; true when that popup sits inside an item on
        /// another page, which means this page is a tab nested in another page.
        /// </summary>
        public bool IsInnerStatPage => ((PopupViewModel) base.Parent).Parent is StatPageItemViewModel;

        /// <summary>
        /// Nested pages ignore the event and leave selection to the outer page. The switch first
        /// splits on whether Ctrl or Shift is held, then on the source and the current selection.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs e)
        {
            if (this.IsInnerStatPage)
                return;

            this._selectionOngoing = true;

            switch (e.IsControlPressed || e.IsShiftPressed)
            {
                // A plain click on the element that already has focus changes nothing, so the
                // current selection is kept.
                case false when e.Source == this.FocusedElement:
                    break;

                // A right click without modifiers reselects only when the source is a cell and its
                // table has at most one selected cell. Right-clicking inside a multi-cell
                // selection therefore keeps it for the context menu, and right-clicking any other
                // source changes nothing.
                case false when e.IsRightButtonPressed:
                    if (e.Source is StatsTableCellViewModel tableCell && tableCell.ParentTable.SelectedCells.Count <= 1)
                    {
                        this.ClearFocusedElement();
                        this.ClearSelection();
                        this.AddSelection(tableCell);
                        this.FocusElement(tableCell);
                    }
                    break;

                // A plain left click clears focus and selection, selects and focuses the source,
                // and records a clicked cell as the anchor for Shift ranges.
                case false:
                    this.ClearFocusedElement();
                    this.ClearSelection();
                    this.AddSelection(e.Source);

                    if (e.Source is IFocusable focusableSource)
                        this.FocusElement(focusableSource);

                    if (e.Source is StatsTableCellViewModel statsTableCell)
                        this._tableSelectionFromCell = statsTableCell;

                    break;

                // Toggle case: Ctrl is held, or Shift is held on a source that is not a cell, or
                // on a cell while the last selected entry is not a cell. The focused element loses
                // focus but stays in the selection, and then the source is toggled.
                case true when e.IsControlPressed || !(e.Source is StatsTableCellViewModel) ||
                               this._selectedItems.Count > 0 && !(this._selectedItems.LastOrDefault() is StatsTableCellViewModel):
                {
                    var focusedElement = this.FocusedElement;
                    if (focusedElement is ISelectable selectable)
                    {
                        this.ClearFocusedElement();
                        this.AddSelection(selectable);

                        if (focusedElement is StatsTableCellViewModel focusedTableCell)
                        {
                            focusedTableCell.ParentTable.UpdateSelectionBorders();
                        }
                    }
                    else
                    {
                        this.ClearFocusedElement();
                    }

                    if (e.Source.IsSelected)
                    {
                        this.RemoveSelection(e.Source);
                    }
                    else
                    {
                        this.AddSelection(e.Source);

                        if (e.Source is StatsTableCellViewModel fromCell)
                            this._tableSelectionFromCell = fromCell;
                    }

                    if (e.Source is StatsTableCellViewModel sourceCell)
                    {
                        sourceCell.ParentTable.UpdateSelectionBorders();
                        this.FocusedStatsTable = sourceCell.ParentTable;
                    }
                }

                    break;

                // Remaining case: Shift without Ctrl on a cell, with nothing selected or a cell
                // selected last. The earlier case rules out every other source, so the cast at the
                // next step cannot give null.
                case true:
                {
                    var cell = e.Source as StatsTableCellViewModel;
                    var x = this._tableSelectionFromCell;

                    this.ClearSelection();
                    this.ClearFocusedElement();

                    // Selects the rectangle between the anchor and the clicked cell: anchor
                    // (column 3, row 1) and click (column 1, row 4) select columns 1 to 3 and rows
                    // 1 to 4. Without an anchor, or with an anchor in another table, the selection
                    // just stays cleared.
                    if (x != null && cell.ParentTable == x.ParentTable)
                    {
                        var fromColumn = Math.Min(x.Column, cell.Column);
                        var fromRow = Math.Min(x.Row, cell.Row);
                        var toColumn = Math.Max(x.Column, cell.Column);
                        var toRow = Math.Max(x.Row, cell.Row);

                        cell.ParentTable.GetCells(fromColumn, fromRow, toColumn, toRow).ForEach(a => this.AddSelection(a));
                    }

                    cell.ParentTable.UpdateSelectionBorders();
                    this.FocusedStatsTable = cell.ParentTable;
                }

                    break;
            }

            // The flag is reset only after every change is made, so the item events raised along
            // the way were skipped by the handlers.
            e.Handled = true;
            this._selectionOngoing = false;
        }

        /// <summary>
        /// Only on outer pages and only for a focused cell. Each of the Filter, Badge and
        /// ExpressionStat editors opens when the cell holds a valid id of that kind, and a text
        /// cell enters edit mode.
        /// </summary>
        public void OnDoubleClick()
        {
            if (((PopupViewModel) base.Parent).Parent is StatPageItemViewModel)
                return;

            if (!(this.FocusedElement is StatsTableCellViewModel focusedCell))
                return;

            this.OpenEditorIfPresent<Filter>(focusedCell);
            this.OpenEditorIfPresent<Badge>(focusedCell);
            this.OpenEditorIfPresent<ExpressionStat>(focusedCell);

            if (focusedCell.Content is TextCellContentViewModel textCellContentViewModel)
            {
                textCellContentViewModel.IsInEditMode = true;

            }

        }

        private void OpenEditorIfPresent<T>(StatsTableCellViewModel cell) where T : MultiEntity
        {
            // The id is 0 when the cell content does not contain an entity of type T; an id of 0
            // or one that fails validation opens nothing.
            var id = (cell.Content as IMultiEntityContainer<T>)?.EntityId ?? 0;
            if (id == 0 || !id.IsValidEntityId<T>())
                return;

            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(id.GetEntity<T>());
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPageItems;
        }

        /// <summary>
        /// Creates the table where the context menu was opened, through the same command as other
        /// table creation.
        /// </summary>
        public void AddTable(int columns, int rows)
        {
            this.CreateTableCommand.Execute(new CreateTableCommandParameter(this.ContextMenuOpenPoint.X, this.ContextMenuOpenPoint.Y, columns, rows));
        }

        public IEnumerable<StatsTableCellViewModel> GetSelectedCells()
        {
            return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(x=>x.Content).OfType<StatsTableViewModel>().SelectMany(x=>x.SelectedCells);
        }
        public IEnumerable<StatsTableViewModel> GetStatsTables()
        {
            return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(x => x.Content).Cast<StatsTableViewModel>();
        }

        /// <summary>
        /// Filter containers among this page's item contents, among the contents of table cells,
        /// and, recursively, from nested popups.
        /// </summary>
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            IEnumerable<ViewModelBase> viewModelBases = StatPageItems.Select(x => x.Content);

            return viewModelBases.OfType<IFilterContainer>().
                Union(viewModelBases.OfType<StatsTableViewModel>().SelectMany(x => x.Cells).Select(x => x.Content).OfType<IFilterContainer>()).
                Union(viewModelBases.OfType<PopupViewModel>().SelectMany(x => x.GetAllFilterContainers()));
        }

        /// <summary>
        /// Tracks the last selected item and table. The item is added to the selection set only
        /// outside OnSelectionInitiated, because that method manages the set itself.
        /// </summary>
        private void ItemOnSelected(StatPageItemViewModel selectedItem)
        {
            if (selectedItem.Content is StatsTableViewModel)
                this.SelectedStatsTable = selectedItem.Content as StatsTableViewModel;

            this.SelectedStatPageItem = selectedItem;

            if (!this._selectionOngoing)
                this._selectedItems.AddIfNotContains(selectedItem);
        }

        /// <summary>
        /// Clears SelectedStatPageItem only when it is this item, and again leaves the set alone
        /// while OnSelectionInitiated runs.
        /// </summary>
        private void ItemOnUnselected(StatPageItemViewModel item)
        {
            if (this.SelectedStatPageItem == item)
                SelectedStatPageItem = null;

            if (!this._selectionOngoing)
                this._selectedItems.RemoveAll(x => x == item);
        }

        /// <summary>
        /// Clears FocusedCell and FocusedElement only when they still point to the cell that lost
        /// focus, so a focus already moved elsewhere is kept.
        /// </summary>
        private void TableCellOnLostFocus(StatsTableCellViewModel cell)
        {
            if (this.FocusedCell == cell)
                this.FocusedCell = null;

            if (this.FocusedElement == cell)
                this.FocusedElement = null;
        }

        /// <summary>
        /// Focus reaching a cell outside a click-driven selection makes that cell the sole
        /// selection and the focused element; during OnSelectionInitiated the click logic has
        /// already done this.
        /// </summary>
        private void TableCellOnGotFocus(StatsTableCellViewModel cell)
        {
            if (this._selectionOngoing)
                return;

            this.ClearSelection();
            this.ClearFocusedElement();
            this._selectedItems.Add(cell);

            cell.IsSelected = true;
            this.FocusedElement = cell;
        }

        /// <summary>
        /// Two or more entries with display options show the shared default provider; exactly one
        /// entry shows itself; anything else shows nothing. Two selected items where only one has
        /// display options match neither the first nor the second rule, so the result is null.
        /// </summary>
        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this._selectedItems.CountAtLeast(2, x => x is IHasDisplayOptionsViewModel))
            {
                this.SelectedPropertiesProvider = DefaultDisplayOptionsProvider;
            }
            else if (this._selectedItems.Count == 1)
                this.SelectedPropertiesProvider = this._selectedItems[0];
            else
                this.SelectedPropertiesProvider = null;
        }

        /// <summary>
        /// Drops the focused element's IsFocused flag before forgetting it, so the element's own
        /// state does not stay set.
        /// </summary>
        private void ClearFocusedElement()
        {
            if (this.FocusedElement != null)
                this.FocusedElement.IsFocused = false;

            this.FocusedElement = null;
        }

        private void FocusElement(IFocusable element)
        {
            element.IsFocused = true;
            this.FocusedElement = element;
        }

        /// <summary>
        /// Starts from the root page so that a click anywhere clears selections on the outer page
        /// and on all selected nested pages alike.
        /// </summary>
        private void ClearSelection()
        {
            var t = this.FindRootParent<StatPageViewModel>();

            if (t != null)
            {
                t.UnselectAllAndChilds();
            }
        }

        private void AddSelection(ISelectable a)
        {
            a.IsSelected = true;
            this._selectedItems.AddIfNotContains(a);
        }

        private void RemoveSelection(ISelectable a)
        {
            a.IsSelected = false;
            this._selectedItems.RemoveIfExists(a);
        }

        /// <summary>
        /// ToList takes a snapshot because setting IsSelected false raises Unselected, whose
        /// handler can remove entries from _selectedItems while it is being walked. Only popup
        /// pages that are themselves selected are recursed into.
        /// </summary>
        public void UnselectAllAndChilds()
        {
            this._selectedItems.ToList().ForEach(x => x.IsSelected = false);
            this._selectedItems.Clear();
            this.StatPageItems.Select(x => x.Content).OfType<PopupViewModel>().SelectMany(x => x.StatPages).
                Where(x => x.IsSelected).ForEach(x => x.UnselectAllAndChilds());
        }

        /// <summary>
        /// Filter ids of direct filter-container contents, combined with those of contents that
        /// hold several filters, such as nested popups.
        /// </summary>
        public IEnumerable<int> GetFilterIds()
        {
            return StatPageItems.Select(x => x.Content).OfType<IFilterContainer>().Select(x => x.FilterId).
                Union(
                    StatPageItems.Select(x => x.Content).OfType<IMultipleFiltersContainer>().SelectMany(x => x.GetFilterIds())
                );
        }

        /// <summary>
        /// Builds a new page with the same title and adds a mass-cloned copy of each item in order,
        /// with the new page as the copies' parent; this page is left unchanged.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            var newStatPage = new StatPageViewModel(new StatPage{Title = Title}, this.UndoRedoManager, parent);
            StatPageItems.ForEach(x => newStatPage.AddItem(x.MassClone(dialogResult, newStatPage, massCloneHelper).Cast<StatPageItemViewModel>()));
            return newStatPage;
        }

        /// <summary>
        /// Clears the whole selection tree, then reports this page as the selected element to the
        /// editor.
        /// </summary>
        public void OnEmptySpaceClick()
        {
            this.ClearSelection();
            this.Editor.OnItemInWorkingAreaSelected(this);
        }

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Without Ctrl or Alt, Enter or a text key on a focused text cell starts editing; a text
        /// key also seeds EditableCharBuf with the typed character, upper case with Shift and lower
        /// case otherwise. Delete on an outer page runs the multi-item delete. The return value
        /// tells the caller whether the key was handled.
        /// </summary>
        public bool OnKeyPressed(KeyEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Alt &&
                (e.Key.IsText() || e.Key == Key.Return) &&
                (this._focusedElement as StatsTableCellViewModel)?.Content is TextCellContentViewModel textCellContent)
            {
                if (e.Key == Key.Return)
                    textCellContent.IsInEditMode = true;
                else
                {
                    textCellContent.EditableCharBuf = Keyboard.Modifiers == ModifierKeys.Shift ? e.Key.ToChar().ToString().ToUpper() : e.Key.ToChar().ToString().ToUpper().ToLower();
                    textCellContent.IsInEditMode = true;
                }

                return true;
            }

            if (this.IsInnerStatPage == false && e.Key == Key.Delete)
            {
                this.DeleleSelectedItemsCommand.Execute(null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps IsItemsCollectionEmpty in step with every insert and removal.
        /// </summary>
        private void StatPageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.IsItemsCollectionEmpty = this.StatPageItems.Count == 0;
        }
    }
}
