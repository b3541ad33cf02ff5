/*
 * Backs a popup HUD editor. It keeps the root popup and the currently selected popup, and applies
 * font, background and border choices from three templatable dialogs to the selected cells of the
 * selected popup's selected stat page. Each apply runs inside one undo transaction on that page's
 * UndoRedoManager, then stores the choice in the dialog's config so the dialog reopens on it. The
 * constructor reads the panel collapse flags from config before InitCommands builds the commands,
 * and OnParentWindowClosing writes the flags back. OnKeyPressed routes Ctrl+Z and Ctrl+Y to the
 * undo and redo commands and Delete to the stat page's delete command.
 */
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The three dialogs and the add-table dialog are built with this instance, so they call back
    /// into the OnApply overloads and AddTable below.
    /// </summary>
    public class EditorViewModel : ObservableObject, ITemplatedEntityDialogObserver<FontOptions>, 
        ITemplatedEntityDialogObserver<CellBackground>, ITemplatedEntityDialogObserver<BorderOptions>, IAddTable, IHasUndoRedoCommands, IParentWindowClosingObserver, IKeyboardScope
    {
        /// <summary>
        /// Taken from Workflow in the constructor; protected, so derived editors can reach it.
        /// </summary>
        protected PlayersRepository PlayersRepository;

        /// <summary>
        /// The panels open as they were left (see OnParentWindowClosing); the font, background and
        /// border dialogs open on the last choice applied; the filters panel shows the filters'
        /// folders, whose filters are dragged into the tables and open in the filter editor.
        /// </summary>
        public EditorViewModel()
        {
            this.PlayersRepository = Workflow.Get<PlayersRepository>();
            this.IsPropertiesPanelCollapsed = ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed;
            this.IsFiltersPanelCollapsed = ConfigPopupHudEditor.I.IsFiltersPanelCollapsed;
            this.AddTableDialog = new AddTableDialogViewModel(this);
            // When config holds no last custom value (null), the dialog starts from the defaults:
            // FontOptions.Default, CellBackground.Default, or a new BorderOptions for borders.
            this.FontDialog = new TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel>(this, x => new FontOptionsViewModel(x),
                ConfigEditorFontDialog.I.LastAppliedFont ?? FontOptions.Default, ConfigEditorFontDialog.I.LastAppliedTemplatedFontId);
            this.BackgroundDialog = new TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel>(this, x => new CellBackgroundViewModel(x),
                ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground ?? CellBackground.Default, ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId);
            this.EditorBorderDialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>(this, x => new BorderOptionsViewModel(x),
                ConfigEditorBorderDialog.I.LastAppliedCustomBorder ?? new BorderOptions(), ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId);
            // Built from the Filter repository and tree sync manager that Workflow supplies.
            this.FiltersTree = new MultiEntityRootFolder<Filter>(Workflow.Get<Repository<Filter>>(), Workflow.Get<TreesSyncManager<Filter>>()) { EditEntityInSeparateEditor = true };
            // Registers the new tree with the sync manager fetched from Workflow, the same lookup
            // that fed the tree's constructor.
            Workflow.Get<TreesSyncManager<Filter>>().Add(this.FiltersTree);
            // Must run last in the constructor: until it does, every command property is null, and
            // OnKeyPressed would fail on UndoCommand.
            this.InitCommands();
        }
        private NavigationMenuViewModel navigationMenu;
        /// <summary>
        /// Re-read on every access rather than stored, so it follows whichever stat page is
        /// selected: switching popup or page switches the history that Undo and Redo use. It is
        /// null while no page is selected.
        /// </summary>
        public UndoRedoManager UndoRedoManager => this.SelectedPopup?.SelectedStatPage?.UndoRedoManager;
        private PopupViewModel rootPopup;

        public NavigationMenuViewModel NavigationMenu
        {
            get { return this.navigationMenu; }
            set
            {
                this.navigationMenu = value;
                this.RaisePropertyChanged(nameof(this.NavigationMenu));
            }
        }

        public PopupViewModel RootPopup
        {
            get { return this.rootPopup; }
            set
            {
                // The field is assigned before SelectedPopup so the setter's null fallback sees
                // the new root. Example: with root R and selection P, setting RootPopup to null
                // sets rootPopup to null, then SelectedPopup = null turns selectedPopup to null.
                // Any root change also resets the selection to the new root.
                this.rootPopup = value;
                this.SelectedPopup = value;
                this.RaisePropertyChanged(nameof(this.RootPopup));
            }
        }

        private PopupViewModel selectedPopup;
        public PopupViewModel SelectedPopup
        {
            // An unset selection reads as the root, so code that reads SelectedPopup sees the root
            // before anything is picked.
            get { return this.selectedPopup ?? this.RootPopup; }
            set
            {
                // Отправляем команду на выделение только если была выбрана действительно другая вкладка.
                // Нужно для того, чтобы не сбрасывалось выделение внутри вкладки, если мы на нее переключаемся
                if (this.selectedPopup != value)
                {
                    // The comparison uses the raw field, not the getter. Example: with root R and
                    // selection P, assigning null stores R and notifies; assigning null again when
                    // the field already holds null changes nothing and raises no notification.
                    if (value != null)
                        this.selectedPopup = value;
                    else
                        this.selectedPopup = this.RootPopup;
                    this.RaisePropertyChanged(nameof(this.SelectedPopup));
                }
            }
        }

        public AddTableDialogViewModel AddTableDialog { get; set; }

        /// <summary>
        /// Plain auto-properties, unlike the others here: setting either one raises no
        /// PropertyChanged.
        /// </summary>
        public bool AllowNotesContainer { get; set; }

        public bool AllowProfileDialog { get; set; }

        private TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> fontDialog;
        public TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> FontDialog
        {
            get { return this.fontDialog; }
            set
            {
                this.fontDialog = value;
                this.RaisePropertyChanged(nameof(this.FontDialog));
            }
        }

        private TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> backgroundDialog;
        public TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> BackgroundDialog
        {
            get { return this.backgroundDialog; }
            set
            {
                this.backgroundDialog = value;
                this.RaisePropertyChanged(nameof(this.BackgroundDialog));
            }
        }

        private TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> editorBorderDialog;
        public TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> EditorBorderDialog
        {
            get { return this.editorBorderDialog; }
            set
            {
                this.editorBorderDialog = value;
                this.RaisePropertyChanged(nameof(this.EditorBorderDialog));
            }
        }

        /// <summary>
        /// Seeded from ConfigPopupHudEditor in the constructor and flipped by
        /// SwitchIsCollapsedPropertiesCommand; saved only in OnParentWindowClosing.
        /// </summary>
        private bool isPropertiesPanelCollapsed;
        public bool IsPropertiesPanelCollapsed
        {
            get { return this.isPropertiesPanelCollapsed; }
            set
            {
                this.isPropertiesPanelCollapsed = value;
                this.RaisePropertyChanged(nameof(this.IsPropertiesPanelCollapsed));
            }
        }

        private bool isFiltersPanelCollapsed;
        public bool IsFiltersPanelCollapsed
        {
            get { return this.isFiltersPanelCollapsed; }
            set
            {
                this.isFiltersPanelCollapsed = value;
                this.RaisePropertyChanged(nameof(this.IsFiltersPanelCollapsed));
            }
        }

        /// <summary>
        /// Each toolbar button property raises PropertyChanged on set, so the view rebinds to a
        /// replaced instance.
        /// </summary>
        private AddNotesContainerButtonViewModel addNotesContainerButton;
        public AddNotesContainerButtonViewModel AddNotesContainerButton
        {
            get { return this.addNotesContainerButton; }
            set
            {
                this.addNotesContainerButton = value;
                this.RaisePropertyChanged(nameof(this.AddNotesContainerButton));
            }
        }

        private AddHandsContainerButtonViewModel addHandsContainerButton;
        public AddHandsContainerButtonViewModel AddHandsContainerButton
        {
            get { return this.addHandsContainerButton; }
            set
            {
                this.addHandsContainerButton = value;
                this.RaisePropertyChanged(nameof(this.AddHandsContainerButton));
            }
        }

        private AddPreflopDiagramButtonViewModel addPreflopDiagramButton;
        public AddPreflopDiagramButtonViewModel AddPreflopDiagramButton
        {
            get { return this.addPreflopDiagramButton; }
            set
            {
                this.addPreflopDiagramButton = value;
                this.RaisePropertyChanged(nameof(this.AddPreflopDiagramButton));
            }
        }

        private AddTabsButtonViewModel addTabsButton;
        public AddTabsButtonViewModel AddTabsButton
        {
            get { return this.addTabsButton; }
            set
            {
                this.addTabsButton = value;
                this.RaisePropertyChanged(nameof(this.AddTabsButton));
            }
        }

        private AddPostflopDiagramButtonViewModel addPostflopDiagramButton;
        public AddPostflopDiagramButtonViewModel AddPostflopDiagramButton
        {
            get { return this.addPostflopDiagramButton; }
            set
            {
                this.addPostflopDiagramButton = value;
                this.RaisePropertyChanged(nameof(this.AddPostflopDiagramButton));
            }
        }

        private MultiEntityRootFolder<Filter> filtersTree;
        public MultiEntityRootFolder<Filter> FiltersTree
        {
            get => this.filtersTree;
            set
            {
                this.filtersTree = value;
                this.RaisePropertyChanged(nameof(this.FiltersTree));
            }
        }

        private bool allowDisplayOptions;
        public bool AllowDisplayOptions
        {
            get { return this.allowDisplayOptions; }
            set
            {
                this.allowDisplayOptions = value;
                this.RaisePropertyChanged(nameof(this.AllowDisplayOptions));
            }
        }
        #region Font

        /// <summary>
        /// Only cells whose Content implements IHasTemplatableFontOptionsViewModel are changed;
        /// other selected cells keep their font. Each cell receives its own CloneByProto result,
        /// with a null template to mark the value as custom. The one transaction makes a single
        /// Undo revert all of them.
        /// </summary>
        public void OnApplyCustomEntityExecute(FontOptions entity)
        {
            if (this.SelectedPopup?.SelectedStatPage == null)
                return;
            using (new UndoTransaction(this.UndoRedoManager, nameof(this.OnApplyCustomEntityExecute)))
            {
                // IHasFontOptionsViewModel является дочерним элементом StatsTableCellViewModel.
                // Мы устанавливаем одинаковые свойства для всех дочерних элементов
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>()
                    .ForEach(x => x.FontOptions.SetValuesUndoable(entity.CloneByProto(), null));
            }
            // Runs even when no selected cell matched, so the dialog remembers this font anyway.
            // Id 0 records it as custom.
            this.PrepareFontDialogForCustomEntity(entity, 0);
        }

        public void OnApplyTemplateExecute(Template<FontOptions> templatedEntity)
        {
            if (this.SelectedPopup?.SelectedStatPage == null)
                return;
            using (new UndoTransaction(this.UndoRedoManager, nameof(this.OnApplyTemplateExecute)))
            {
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>()
                    .ForEach(x => x.FontOptions.SetValuesUndoable(null, templatedEntity.CloneByProto()));
            }
            // The template's Id is stored and the custom font is cleared. The next time the editor
            // is constructed, the custom side then starts from FontOptions.Default.
            this.PrepareFontDialogForCustomEntity(null, templatedEntity.Id);
        }

        /// <summary>
        /// The templated flag is derived from id, so a template is recorded as templated only when
        /// its Id is nonzero. Example: id 7 stores null, 7, true; a custom apply stores the font,
        /// 0, false. Save persists all three at once.
        /// </summary>
        private void PrepareFontDialogForCustomEntity(FontOptions lastCustomFontOptions, int id)
        {
            ConfigEditorFontDialog.I.LastAppliedFont = lastCustomFontOptions;
            ConfigEditorFontDialog.I.LastAppliedTemplatedFontId = id;
            ConfigEditorFontDialog.I.IsLastAppliedTemplatedFont = id != 0;
            ConfigEditorFontDialog.I.Save();
        }
        #endregion

        #region Background

        public void OnApplyCustomEntityExecute(CellBackground customValue)
        {
            if (this.SelectedPopup?.SelectedStatPage == null)
                return;
            using (new UndoTransaction(this.UndoRedoManager, nameof(this.OnApplyCustomEntityExecute)))
            {
                // Unlike fonts, every selected cell is changed, with no filter on its content
                // type.
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x => x.Background.SetValuesUndoable(customValue.CloneByProto(), null));
            }
            this.PrepareBackgroundDialogForCustomEntity(customValue, 0);
        }

        public void OnApplyTemplateExecute(Template<CellBackground> template)
        {
            if (this.SelectedPopup?.SelectedStatPage == null)
                return;  
            using (new UndoTransaction(this.UndoRedoManager, nameof(this.OnApplyTemplateExecute)))
            {
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x => x.Background.SetValuesUndoable(null, template.CloneByProto()));
            }
            // Same bookkeeping as for fonts: the custom value becomes null and the template Id
            // sets the templated flag.
            this.PrepareBackgroundDialogForCustomEntity(null, template.Id);
        }

        private void PrepareBackgroundDialogForCustomEntity(CellBackground lastCustomBackground, int id)
        {
            ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground = lastCustomBackground;
            ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId = id;
            ConfigEditorBackgroundDialog.I.IsLastAppliedTemplatedBackground = id != 0;
            ConfigEditorBackgroundDialog.I.Save();
        }
        #endregion

        #region CellBorder

        public void OnApplyCustomEntityExecute(BorderOptions entity)
        {
            if (this.SelectedPopup?.SelectedStatPage == null)
                return;
            // Borders go table by table through SetBorderToSelectedCells, so each table decides
            // which of its selected cells change. The entity and template are passed as received,
            // with no CloneByProto call here, and the transaction name is empty.
            using (new UndoTransaction(this.UndoRedoManager, ""))
            {
                this.SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x => x.SetBorderToSelectedCells(entity, null));
            }
            this.PrepareBorderDialogForCustomEntity(entity, 0);
        }

        public void OnApplyTemplateExecute(Template<BorderOptions> template)
        {
            if (this.SelectedPopup?.SelectedStatPage == null)
                return;
            using (new UndoTransaction(this.UndoRedoManager, ""))
            {
                this.SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x => x.SetBorderToSelectedCells(null, template));
            }
            this.PrepareBorderDialogForCustomEntity(null, template.Id);
        }

        /// <summary>
        /// Mirrors the font and background bookkeeping. A null custom border makes the next editor
        /// start from new BorderOptions().
        /// </summary>
        private void PrepareBorderDialogForCustomEntity(BorderOptions lastCustomBorder, int id)
        {
            ConfigEditorBorderDialog.I.LastAppliedCustomBorder = lastCustomBorder;
            ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId = id;
            ConfigEditorBorderDialog.I.IsLastAppliedTemplatedBorder = id != 0;
            ConfigEditorBorderDialog.I.Save();
        }
        #endregion Property

        public ICommand PreviewCommand { get; set; }

        public ICommand SwitchIsCollapsedPropertiesCommand { get; set; }

        public ICommand SwitchIsCollapsedFiltersCommand { get; set; }

        public ICommand UndoCommand { get; set; }

        public ICommand RedoCommand { get; set; }

        private void InitCommands()
        {
            this.SwitchIsCollapsedPropertiesCommand = new RelayCommand(() => { this.IsPropertiesPanelCollapsed = !this.IsPropertiesPanelCollapsed; });
            this.SwitchIsCollapsedFiltersCommand = new RelayCommand(() => { this.IsFiltersPanelCollapsed = !this.IsFiltersPanelCollapsed; });
            // CanExecute checks for a null manager first, since no stat page may be selected. The
            // manager is re-read each time, so availability follows the current page.
            this.UndoCommand = new RelayCommand(() => { this.UndoRedoManager.Undo(); }, () => this.UndoRedoManager != null && this.UndoRedoManager.HasUndoOperations);
            this.RedoCommand = new RelayCommand(() => { this.UndoRedoManager.Redo(); }, () => this.UndoRedoManager != null && this.UndoRedoManager.HasRedoOperations);
            // Bound to the virtual hooks below, so a derived editor supplies both the action and
            // its enabling rule.
            this.PreviewCommand = new RelayCommand(this.PreviewExecute, this.PreviewCanExecute);
        }

        public void UndoExecute()
        {
        }

        public virtual void PreviewExecute()
        {
        }

        /// <summary>
        /// The base editor reports preview as unavailable, so PreviewCommand stays disabled unless
        /// a subclass overrides this.
        /// </summary>
        public virtual bool PreviewCanExecute()
        {
            return false;
        }


        /// <summary>
        /// Called back by AddTableDialog. SelectedPopup itself is not null-checked: the getter
        /// falls back to RootPopup, so a root must be set. With no stat page selected, the request
        /// is dropped silently.
        /// </summary>
        public void AddTable(int columns, int rows)
        {
            if (this.SelectedPopup.SelectedStatPage != null)
                this.SelectedPopup.SelectedStatPage.CreateTableInCenterCommand.Execute(new CreateTableCommandParameter(0, 0, columns, rows));
        }

        public void OnItemInWorkingAreaSelected(ViewModelBase item)
        {
            // Selecting any item makes its nearest enclosing PopupViewModel the selected popup. If
            // the lookup yields null, the setter falls back to RootPopup.
            this.SelectedPopup = item.FindParent<PopupViewModel>();
        }

        public void OnStatPageItemRemoved(StatPageItemViewModel removedItem)
        {
            // Only reacts when the removed item held the selected popup. Selection then moves to
            // the popup that contains the removed item, so it never points at a removed popup.
            if (removedItem.Content is PopupViewModel && this.SelectedPopup == removedItem.Content)
                this.SelectedPopup = removedItem.FindParent<PopupViewModel>();
        }

        public void OnParentWindowClosing()
        {
            // Saves only when at least one flag differs from config, so closing without toggling a
            // panel writes nothing.
            if (ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed != this.IsPropertiesPanelCollapsed
                || ConfigPopupHudEditor.I.IsFiltersPanelCollapsed != this.IsFiltersPanelCollapsed)
            {
                ConfigPopupHudEditor.I.IsFiltersPanelCollapsed = this.IsFiltersPanelCollapsed;
                ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed = this.IsPropertiesPanelCollapsed;
                ConfigPopupHudEditor.I.Save();
            }
        }

        public bool OnKeyPressed(KeyEventArgs e)
        {
            // Хоткейи, не завязанные на выделение. Сперва проверям их
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.Z)
                {
                    if (this.UndoCommand.CanExecute(null))
                        this.UndoCommand.Execute(null);
                    // Returns true even when nothing can be undone, so Ctrl+Z is reported as
                    // handled either way; Ctrl+Y behaves the same.
                    return true;
                }
                else if (e.Key == Key.Y)
                {
                    if (this.RedoCommand.CanExecute(null))
                        this.RedoCommand.Execute(null);
                    return true;
                }
            }
            // Хоткейи, завязанные на выделение
            if (e.Key == Key.Delete)
            {
                // Deletes on the root popup's selected stat page, not on SelectedPopup's page, and
                // still returns false after running.
                this.RootPopup?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
            }
            return false;
        }
    }
}
