/*
 * Wires the stats-table editor's user commands to their handlers and carries out the paste,
 * insert, create and postflop-diagram actions. InitializeCommands builds the command objects, and
 * most of them are enabled only while at least one cell is selected. The cell-typed commands
 * receive their target cell as the command parameter. Insert actions let the user pick an existing
 * filter, badge or expression stat through a search dialog. Create actions make a new entity
 * through a factory from Workflow, put it into the cell and then open its editor, while Paste
 * reads cell data from the shared Buffer and, for a cut, clears the source cells first, all inside
 * one undo transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public RelayCommand<StatsTableCellViewModel> CreateExpressionStatCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> InsertFilterCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> InsertBadgeCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> InsertExpressionStatCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> CloneCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CloneAndReplaceCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> EditCommand { get; set; }

        public ICommand AddPostflopDiagramCommand { get; set; }

        public RelayCommand<StatsTableCellViewModel> AddNotesIconCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddNicknameCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddCashWinRateCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddStacksizeCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddEffStacksizeCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddEffStacksizeVsHeroCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddHandsCounterCommand { get; set; }

        /// <summary>
        /// Each read of this property builds a new RelayCommand, whose predicate checks
        /// SelectedCells at the moment it is evaluated rather than when the command was built.
        /// </summary>
        public ICommand MassCloneCommand
        {
            get
            {
                return new RelayCommand(MassCloneExecute, () => SelectedCells.Any());
            }
        }
        
        /// <summary>
        /// Several commands assigned here are declared in other parts of this partial class. The
        /// predicates of the cell-typed commands ignore their parameter and look only at whether
        /// SelectedCells has any item.
        /// </summary>
        private void InitializeCommands()
        {
            AddColumnLeftCommand = new RelayCommand(AddColumnLeftExecute, () => SelectedCells.Any());
            AddColumnRightCommand = new RelayCommand(AddColumnRightExecute, () => SelectedCells.Any());

            DeleteColumnCommand = new RelayCommand(DeleteColumnExecute, () => SelectedCells.Any());
            DeleteColumnsCommand = new RelayCommand(DeleteColumnsExecute, () => SelectedCells.Any());

            AddRowAboveCommand = new RelayCommand(AddRowAboveExecute, () => SelectedCells.Any());
            AddRowBelowCommand = new RelayCommand(AddRowBelowExecute, () => SelectedCells.Any());

            DeleteRowCommand = new RelayCommand(DeleteRowExecute, () => SelectedCells.Any());
            DeleteRowsCommand = new RelayCommand(DeleteRowsExecute, () => SelectedCells.Any());

            MergeCellsCommand = new RelayCommand(MergeCellsExecute, () => SelectedCells.Any());
            UnmergeCellsCommand = new RelayCommand(UnmergeCellsExecute, () => SelectedCells.Any());

            CopyCommand = new RelayCommand(CopyExecute, () => SelectedCells.Any());

            CutCommand = new RelayCommand(CutExecute, () => SelectedCells.Any());
            PasteCommand = new RelayCommand(PasteExecute, () => SelectedCells.Any());

            CopyStyleCommand = new RelayCommand(CopyStyleExecute, () => SelectedCells.Any());
            PasteStyleCommand = new RelayCommand(PasteStyleExecute, () => SelectedCells.Any());

            ClearCommand = new RelayCommand(ClearExecute, () => SelectedCells.Any());

            AddPostflopDiagramCommand = new RelayCommand(AddPostflopDiagramExecute, () => SelectedCells.Any());

            CreateFilterCommand = new RelayCommand<StatsTableCellViewModel>(CreateFilterExecute, (c) => SelectedCells.Any());
            CreateBadgeCommand = new RelayCommand<StatsTableCellViewModel>(CreateBadgeExecute, (c) => SelectedCells.Any());
            CreateExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(CreateExpressionStatExecute, (c) => SelectedCells.Any());

            InsertFilterCommand = new RelayCommand<StatsTableCellViewModel>(InsertFilterExecute, (c) => SelectedCells.Any());
            InsertBadgeCommand = new RelayCommand<StatsTableCellViewModel>(InsertBadgeExecute, (c) => SelectedCells.Any());
            InsertExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(InsertExpressionStatExecute, (c) => SelectedCells.Any());

            // Edit, Clone and CloneAndReplace call straight into the parameter's Content, so they
            // depend on the binding passing a cell as the command parameter.
            EditCommand = new RelayCommand<StatsTableCellViewModel>(c => c.Content.Edit(), (c) => SelectedCells.Any());

            CloneCommand = new RelayCommand<StatsTableCellViewModel>(c => c.Content.Clone(), (c) => SelectedCells.Any());
            CloneAndReplaceCommand = new RelayCommand<StatsTableCellViewModel>(c => c.Content.CloneAndReplace(), (c) => SelectedCells.Any());
            // This command is built without a predicate, as are the ones below up to
            // AddEffStacksizeVsHeroCommand, so none of them is gated on the selection;
            // AddHandsCounterCommand is gated again.
            AddNotesIconCommand = new RelayCommand<StatsTableCellViewModel>(c => c.AddNotesIcon());

            AddNicknameCommand = new RelayCommand<StatsTableCellViewModel>(c => c.AddNickname());
            AddCashWinRateCommand = new RelayCommand<StatsTableCellViewModel>(c => c.AddCashWinRate());
            AddStacksizeCommand = new RelayCommand<StatsTableCellViewModel>(c => c.AddStacksize());
            AddEffStacksizeCommand = new RelayCommand<StatsTableCellViewModel>(c => c.AddEffStacksize());
            AddEffStacksizeVsHeroCommand = new RelayCommand<StatsTableCellViewModel>(AddEffStacksizeVsHeroExecute);
            AddHandsCounterCommand = new RelayCommand<StatsTableCellViewModel>(AddHandsCounterExecute, c => SelectedCells.Any());
        }

        /// <summary>
        /// When the buffer yields no CopyStatsTableCellsData, the method returns before any undo
        /// transaction is opened, so nothing is recorded.
        /// </summary>
        public void PasteExecute()
        {
            CopyStatsTableCellsData cells = Buffer.GetData<CopyStatsTableCellsData>();
            if(cells == null)
                return;

            // The transaction is opened before the cut handling, so clearing the source cells and
            // writing the pasted cells both happen inside it.
            using (UndoTransaction transaction = new UndoTransaction(UndoRedoManager, nameof(PasteExecute)))
            {
                // The cut source is cleared before the paste. The buffer holds copies, so clearing
                // loses nothing, and clearing last would wipe pasted cells that overlap the source.
                if(cells.ToCut)
                {
                    List<StatsTableCellViewModel> list = new List<StatsTableCellViewModel>();
                    foreach (var item in cells.Cells)
                    {
                        // Buffered cells hold positions relative to the copied block, and adding
                        // the block's origin maps them back to the source table. For example, an
                        // item in column 1 with InitialColumnInParentTable 3 resolves to column 4.
                        // Positions where the source table returns no cell are skipped.
                        StatsTableCellViewModel cell = cells.ParentTable.GetCell(item.Column + cells.InitialColumnInParentTable, item.Row + cells.InitialRowInParentTable);
                        if (cell == null)
                            continue;
                        list.Add(cell);
                    }

                    // The source cells are cleared first and then unmerged, and both steps work on
                    // the same list of resolved cells.
                    cells.ParentTable.ClearCells(list);
                    cells.ParentTable.UnmergeCells(list);

                    // Font options on content that supports templating are detached from their
                    // templates. The property-change raise on the next line then makes bound views
                    // re-read each cleared cell's content.
                    list.Select<StatsTableCellViewModel, ViewModelBase>(c => c.Content).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(c => c.FontOptions.CancelTemplating());
                    list.ForEach(c => c.RaisePropertyChanged(nameof(c.Content)));
                    // Resetting the flag on the buffered data means only this paste clears the
                    // source; a later paste that receives this same object skips the clearing and
                    // just pastes.
                    cells.ToCut = false;
                }

                PasteCells(cells.Cells);
            }
        }

        /// <summary>
        /// When the dialog returns null, the cell is left unchanged. The same holds for the two
        /// insert methods below and for AddHandsCounterExecute.
        /// </summary>
        public void InsertFilterExecute(StatsTableCellViewModel cell)
        {
            Filter filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();

            if (filter == null)
                return;

            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, cell));
        }

        public void InsertBadgeExecute(StatsTableCellViewModel cell)
        {
            Badge badge = SearchMultiEntityDialogService.ShowSearchDialog<Badge>();

            if(badge == null)
                return;

            // Unlike the filter and expression-stat insert methods, this view model is built
            // without UndoRedoManager.
            cell.SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, cell));
        }

        public void InsertExpressionStatExecute(StatsTableCellViewModel cell)
        {
            ExpressionStat statExp = SearchMultiEntityDialogService.ShowSearchDialog<ExpressionStat>();

            if (statExp == null)
                return;

            cell.SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(statExp), UndoRedoManager, cell));
        }

        /// <summary>
        /// This uses the same filter search as InsertFilterExecute, but it stores only the filter's
        /// Id in the hands-counter content rather than wrapping the filter itself.
        /// </summary>
        public void AddHandsCounterExecute(StatsTableCellViewModel cell)
        {
            Filter filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();

            if (filter == null)
                return;

            cell.SetContent(new HandsCounterCellContentViewModel(new HandsCounterCellContent { FilterId = filter.Id }, UndoRedoManager, cell));
        }

        /// <summary>
        /// The new filter is placed in the cell by Id only, and its editor opens afterwards through
        /// EditEntity, so the cell already refers to the filter while it is being edited.
        /// </summary>
        public void CreateFilterExecute(StatsTableCellViewModel cell)
        {
            Filter filter = Workflow.Get<Factory<Filter>>().CreateObject();

            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter> { EntityId = filter.Id }, UndoRedoManager, cell));
            EditEntity(filter);
        }

        /// <summary>
        /// Unlike the filter case, the content view model here comes from EditorFactory, and the
        /// editor service is resolved inline instead of through EditEntity.
        /// CreateExpressionStatExecute below follows the same pattern.
        /// </summary>
        public void CreateBadgeExecute(StatsTableCellViewModel cell)
        {
            Badge badge = Workflow.Get<Factory<Badge>>().CreateObject();

            cell.SetContent(EditorFactory.GetViewModel(new BadgeCellContent(badge) , UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<Badge>>().ShowEditor(badge);
        }

        public void CreateExpressionStatExecute(StatsTableCellViewModel cell)
        {
            ExpressionStat stat = Workflow.Get<Factory<ExpressionStat>>().CreateObject();

            cell.SetContent(EditorFactory.GetViewModel(new StatCellContent<ExpressionStat>(stat), UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<ExpressionStat>>().ShowEditor(stat);
        }

        /// <summary>
        /// Resolves the editor service registered in Workflow for the entity's type T and shows
        /// that entity in it.
        /// </summary>
        private void EditEntity<T>(T entity) where T : MultiEntity
        {
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entity);
        }

        /// <summary>
        /// Sends the last used postflop diagram info through Receive, the same entry point that a
        /// drag and drop uses, so it is handled as if it had been dropped onto the table.
        /// </summary>
        public void AddPostflopDiagramExecute()
        {
            PostflopDiagramDragInfo dragInfo = ConfigPopupHudEditor.I.LastPostflopDiagramInfo.CloneByProto();

            // The drop column and row are taken from FocusedCell, not from the selection that
            // enables this command.
            dragInfo.DropColumn = FocusedCell.Column;
            dragInfo.DropRow = FocusedCell.Row;

            Receive(dragInfo);
        }
    }
}
