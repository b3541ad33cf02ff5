/*
 * Backs one cell of the stats table in the popup HUD editor. It keeps the cell's grid position and
 * spans, its content view model, padding, border, background, alignment and display options, plus
 * its focus, selection and highlight state. SetModel builds this state from a StatsTableCell, and
 * GetModel writes it back into a model. Editing methods first push an UndoRedoOperation that
 * replays the same method with the previous value, then apply the change. Drag and drop runs
 * through the OnDragOver overloads, which accept or reject a drop and highlight this cell after
 * ParentTable clears the others, and the Receive overloads, which replace the content through
 * SetContent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Properties;
using DragDrop = System.Windows.DragDrop;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace ZenreVex.PopupHudEditor {
    /// <summary>
    /// Each IDropReceiver&lt;T&gt; pairs an OnDragOver(T) test, which also drives the highlight,
    /// with a Receive(T) that performs the drop. IMultipleDragSource is served by GetDragDatas.
    /// </summary>
    public class StatsTableCellViewModel : ViewModelBase<StatsTableCell>, IFocusable<StatsTableCellViewModel>,
        IDropReceiver<Filter>, IDropReceiver<Badge>, IDropReceiver<ExpressionStat>, IHasDisplayOptionsViewModel,
        ISelectable<StatsTableCellViewModel>, IMultipleDragSource, IDropReceiver<StatsTableCellViewModel>,
        IHasIsDisplayOptionsHidden {
        public event Action<StatsTableCellViewModel> GotFocus;
        public event Action<StatsTableCellViewModel> LostFocus;
        public event Action<StatsTableCellViewModel> Unselected;
        public event Action<StatsTableCellViewModel> Selected;
        public event Action<StatsTableCellViewModel> DisplayOptionsChanged;
        public event Action<StatsTableCellViewModel> IsHighLightedChanged;

        /// <summary>
        /// The cell and every content, background and border view model it creates share this
        /// manager, so each undoable step on a cell lands in the same history.
        /// </summary>
        [CompareIgnore] public UndoRedoManager UndoRedoManager;
        private int column;
        private int row;
        private int columnSpan;
        private int rowSpan;
        private bool isFocused;
        private bool isSelected;
        private bool hasKeyboardFocus;
        private ViewModelBase content;
        private double minWidth;
        private double minHeight;
        private StatsTableViewModel parentTable;
        private Thickness padding;
        private Thickness selectionBorderThickness;
        private AlignmentDialogViewModel alignmentContainer;
        private DisplayOptionsViewModel displayOptions;
        private bool isDisplayOptionsHidden;
        private bool isDisplayOptionsMarkerShown;
        private double actualWidth;
        private double actualHeight;
        private bool isHighLighted;
        private TemplatableViewModel<CellBackground, CellBackgroundViewModel> background;
        private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> border;
        private Thickness borderThickness;
        /// <summary>
        /// Added once per spanned column (or row, for the height constant), then the cell's padding
        /// is added on top to give MinWidth and MinHeight.
        /// </summary>
        public const double MinContentWidth = 25;
        public const double MinContentHeight = 19;
        public bool IsHightlightedUntilMouseLeave = false;
        private bool showOnlyOnHero;

        /// <summary>
        /// UndoRedoManager is assigned before SetModel runs, because SetModel passes it to the
        /// background, border and content view models it builds.
        /// </summary>
        public StatsTableCellViewModel(StatsTableViewModel parentTable, StatsTableCell model, UndoRedoManager undoRedoManager, bool isHightlightedUntilMouseLeave)
            : base(model, false, parentTable)
        {
            UndoRedoManager = undoRedoManager;
            ParentTable = parentTable;
            IsHightlightedUntilMouseLeave = isHightlightedUntilMouseLeave;
            SetModel(model);
        }

        /// <summary>
        /// Cells of the editor's table are always shown: cells under a merged span are removed,
        /// not hidden.
        /// </summary>
        public Visibility Visibility => Visibility.Visible;

        /// <summary>
        /// True whenever the cell spans more than one column or more than one row.
        /// </summary>
        public bool IsMerged => IsWide();

        /// <summary>
        /// The alignment range the content may take in the cell; the table's alignment dialog
        /// sets both ends to the chosen alignment.
        /// </summary>
        public HorizontalAlignment MaxContentHorizontalAlignment { get; set; }

        public HorizontalAlignment MinContentHorizontalAlignment { get; set; }

        public VerticalAlignment MaxContentVerticalAlignment { get; set; }

        public VerticalAlignment MinContentVerticalAlignment { get; set; }

        public int RowPlusColumn => Row + Column;

        public int ColumnPlusRow => Column + Row;

        /// <summary>
        /// Content that sizes itself over the cells (a postflop diagram), or null.
        /// </summary>
        public IResizableCellContent Tool => Content as IResizableCellContent;

        /// <summary>
        /// A single, empty cell.
        /// </summary>
        public bool IsDefaultCell => IsEmpty() && !IsWide();

        /// <summary>
        /// Each wrapper goes through IncrementColumnSpan(int) or IncrementRowSpan(int), so every
        /// step is undoable.
        /// </summary>
        public void IncrementColumnSpan() => IncrementColumnSpan(1);

        public void DecrementColumnSpan() => IncrementColumnSpan(-1);

        public void IncrementRowSpan() => IncrementRowSpan(1);

        public void DecrementRowSpan() => IncrementRowSpan(-1);

        /// <summary>
        /// Passes the other cell's spans, so any multi-cell argument takes the rectangle-overlap
        /// branch of Intersects rather than the single-point test.
        /// </summary>
        public bool Intersected(StatsTableCellViewModel cell)
        {
            return Intersects(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
        }

        /// <summary>
        /// Clears the content (undoable): the cell gets an empty text.
        /// </summary>
        public void Delete()
        {
            SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, this, true));
        }

        /// <summary>
        /// A detached copy of the cell's current model.
        /// </summary>
        public StatsTableCell GetCopyCell()
        {
            return GetModel(Model.CloneByProto()).CloneByProto();
        }

        public System.Windows.Size GetDefaultSize()
        {
            // MinWidth and MinHeight already account for the spans and padding, so a 2x1 cell
            // reports a larger default size than a 1x1 cell.
            return new System.Windows.Size(MinWidth, MinHeight);
        }

        public void AddNotesIcon()
        {
            // All Add methods replace the content through SetContent, so each can be undone. The
            // notes icon view model is the only one here built without the undo manager.
            SetContent(new NotesIconCellContentViewModel(new NotesIconCellContent(), this));
        }

        public void AddNickname()
        {
            SetContent(new NicknameCellContentViewModel(new NicknameCellContent(), UndoRedoManager, this, true));
        }

        public void AddCashWinRate()
        {
            SetContent(new CashWinRateContentViewModel(new CashWinRateCellContent(), UndoRedoManager, this, true));
        }

        public void AddStacksize()
        {
            SetContent(new StacksizeCellContentViewModel(new StacksizeCellContent(), UndoRedoManager, this, true));
        }

        public void AddEffStacksize()
        {
            SetContent(new EffStacksizeCellContentViewModel(new EffStacksizeCellContent(), UndoRedoManager, this, true));
        }

        public int Column {
            get { return column; }
            set {
                column = value;
                RaisePropertyChanged("Column");
            }
        }

        public int Row {
            get { return row; }
            set {
                row = value;
                RaisePropertyChanged("Row");
            }
        }

        public int ColumnSpan {
            get { return columnSpan; }
            set {
                columnSpan = value;
                // MinWidth is recomputed from the current padding field. For example, span 2 with
                // left and right padding of 3 gives 25*2+3+3 = 56.
                SetMinWidthByColumns();
                RaisePropertyChanged("ColumnSpan");
            }
        }

        public int RowSpan {
            get { return rowSpan; }
            set {
                rowSpan = value;
                SetMinHeightByRows();
                RaisePropertyChanged("RowSpan");
            }
        }

        public bool IsFocused {
            get { return isFocused; }
            set {
                // The guard ignores repeated assignments, so the focus events and border changes
                // happen only on a real transition.
                if (isFocused == value)
                    return;

                isFocused = value;
                RaisePropertyChanged("IsFocused");

                if (value) {
                    GotFocus?.Invoke(this);
                    // A focused cell draws a 1-pixel selection border. The display-options marker
                    // appears only if the options differ from their defaults. Reading
                    // DisplayOptions here creates that view model if it does not exist yet.
                    SelectionBorderThickness = new Thickness(1);

                    if (!DisplayOptions.GetModel().IsDefault()) {
                        IsDisplayOptionsMarkerShown = true;
                    }
                }
                else {
                    // Keyboard focus is cleared before LostFocus is raised, so handlers already
                    // see HasKeyboardFocus as false.
                    HasKeyboardFocus = false;
                    LostFocus?.Invoke(this);
                    IsDisplayOptionsMarkerShown = false;
                    SelectionBorderThickness = new Thickness(0);
                }
            }
        }

        public bool IsSelected {
            get { return isSelected; }
            set {
                // Selected and Unselected fire only on a change, but the IsSelected property
                // change is raised on every assignment.
                bool selectionChanged = isSelected != value;
                isSelected = value;

                if (selectionChanged) {
                    if (value) {
                        Selected?.Invoke(this);
                        // Selecting the cell also reports it to the nearest EditorViewModel
                        // ancestor, if one exists.
                        var parentEditor = this.FindParent<EditorViewModel>();
                        parentEditor?.OnItemInWorkingAreaSelected(this);
                    }
                    else {
                        Unselected?.Invoke(this);
                    }
                }

                // The marker stays visible while the cell is either selected or focused. It is
                // hidden only when it is neither.
                if (!IsSelected && !IsFocused) {
                    IsDisplayOptionsMarkerShown = false;
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        public bool HasKeyboardFocus {
            get { return hasKeyboardFocus; }
            set {
                if (hasKeyboardFocus != value) {
                    hasKeyboardFocus = value;
                    RaisePropertyChanged("HasKeyboardFocus");
                }
            }
        }

        [UndoRedoTestIgnore]
        public double ActualWidth {
            get { return actualWidth; }
            set {
                actualWidth = value;
                RaisePropertyChanged("ActualWidth");
            }
        }

        [UndoRedoTestIgnore]
        public double ActualHeight {
            get { return actualHeight; }
            set {
                actualHeight = value;
                RaisePropertyChanged("ActualHeight");
            }
        }

        public bool IsHighLighted {
            get { return isHighLighted; }
            set {
                if (isHighLighted != value) {
                    isHighLighted = value;

                    RaisePropertyChanged("IsHighLighted");
                    // The event fires only on an actual change, so repeated OnDragOver calls over
                    // the same cell do not raise it again.
                    if (IsHighLightedChanged != null) {
                        IsHighLightedChanged(this);
                    }
                }
            }
        }

        public void Select() {
            IsSelected = true;
        }

        public ViewModelBase Content {
            get { return content; }
            set {
                // The content is reparented to this cell, so content view models can find the cell
                // through Parent.
                content = value;

                if (value != null) {
                    value.Parent = this;
                }

                RaisePropertyChanged("Content");
            }
        }

        public double MinWidth {
            get { return minWidth; }
            set {
                minWidth = value;
                RaisePropertyChanged("MinWidth");
            }
        }

        public double MinHeight {
            get { return minHeight; }
            set {
                minHeight = value;
                RaisePropertyChanged("MinHeight");
            }
        }

        public StatsTableViewModel ParentTable {
            get { return parentTable; }
            set {
                parentTable = value;
                RaisePropertyChanged("ParentTable");
            }
        }

        public Thickness Padding {
            get { return padding; }
            set {
                padding = value;

                // Changing padding recomputes both minimum dimensions, because padding feeds
                // MinWidth and MinHeight alike.
                SetMinWidthAndHeightByPadding();
                RaisePropertyChanged("Padding");
            }
        }

        public Thickness SelectionBorderThickness {
            get { return selectionBorderThickness; }
            set {
                selectionBorderThickness = value;
                RaisePropertyChanged("SelectionBorderThickness");
            }
        }

        public AlignmentDialogViewModel AlignmentDialog {
            get {
                // The dialog is built lazily from the model's alignment. A preview pushes an undo
                // entry holding the dialog's values from before the change. A confirmed change is
                // forwarded to SetAlignment, which alters the content rather than the cell.
                if (alignmentContainer == null) {
                    alignmentContainer = new AlignmentDialogViewModel().Align(Model.VerticalAlignment, Model.HorizontalAlignment);
                    alignmentContainer.PreviewAlignmentChanged += (sender, args) => SetAlignmentPreviewUndoRedo();
                    alignmentContainer.AlignmentChanged +=
                        (sender, args) => SetAlignment(args.HorizontalAlignment, args.VerticalAlignment);
                }
                return alignmentContainer;
            }
            set {
                alignmentContainer = value;
                RaisePropertyChanged("AlignmentDialog");
            }
        }

        public DisplayOptionsViewModel DisplayOptions {
            get {
                // Created on first read from the model's options, or from fresh defaults when the
                // model has none. Changed has two handlers that run in subscription order. The
                // first is skipped while IsSettingModel is true and the last is not, so a normal
                // change raises DisplayOptionsChanged twice.
                if (displayOptions == null) {
                    displayOptions = new DisplayOptionsViewModel(Model.DisplayOptions ?? new DisplayOptions());
                    displayOptions.Changed += OnDisplayOptionsChanged;
                    displayOptions.ModelUpdated += OnDisplayOptionsModelUpdated;
                    displayOptions.Changed += OnLastDisplayOptionsChanged;
                }

                return displayOptions;
            }
            set {
                displayOptions = value;
                RaisePropertyChanged("DisplayOptions");
            }
        }

        public bool IsDisplayOptionsHidden {
            get { return isDisplayOptionsHidden; }
            set {
                isDisplayOptionsHidden = value;
                RaisePropertyChanged("IsDisplayOptionsHidden");
            }
        }

        public bool IsDisplayOptionsMarkerShown {
            get { return isDisplayOptionsMarkerShown; }
            set {
                isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged("IsDisplayOptionsMarkerShown");
            }
        }

        public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background {
            get { return background; }
            set {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border {
            get { return border; }
            set {
                border = value;
                RaisePropertyChanged("Border");
            }
        }

        public Thickness BorderThickness {
            get { return borderThickness; }
            set {
                borderThickness = value;
                RaisePropertyChanged("BorderThickness");
            }
        }

        public bool ShowOnlyOnHero {
            get => showOnlyOnHero;
            set {
                showOnlyOnHero = value;
                RaisePropertyChanged("ShowOnlyOnHero");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMinWidthAndHeightByPadding() {
            // Example: span 1x1 with padding (2,2,2,2) gives MinWidth 25+4 = 29 and MinHeight 19+4
            // = 23.
            MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
            MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMinWidthByColumns() {
            MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMinHeightByRows() {
            MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAlignmentPreviewUndoRedo() {
            // The values are captured when the preview starts, so undo re-aligns the dialog to
            // where it was before the new choice.
            var element = new
            {
                verticalAlignBuf = AlignmentDialog.VerticalAlignment,
                horizontalAlignBuf = AlignmentDialog.HorizontalAlignment,
            };

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.AlignmentDialog.Align(element.verticalAlignBuf, element.horizontalAlignBuf)), this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1) {
            // Single-point test against this cell's inclusive range. A cell at Column 2 with
            // ColumnSpan 3 covers columns 2 to 4, so column 4 passes and column 5 returns false.
            if (columnSpan == 1 && rowSpan == 1) {
                if (Column > column || column > (Column + ColumnSpan - 1))
                    return false;

                if (Row > row || row > (Row + RowSpan - 1))
                    return false;

                return true;
            } else
                return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementColumnSpan(int delta) {
            // The pushed operation replays with the opposite delta. Incrementing by 1 from span 2
            // gives 3, and replaying the entry calls IncrementColumnSpan(-1), which returns the
            // span to 2 and pushes +1 in turn.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementColumnSpan(-delta)), this);
            ColumnSpan += delta;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementRowSpan(int delta) {
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementRowSpan(-delta)), this);
            RowSpan += delta;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow) {
            // Only the cell's top-left position is tested, against inclusive bounds, and the spans
            // are ignored. A cell at (1,1) spanning 3x3 is not in the rectangle (2,2)-(5,5), even
            // though its area overlaps it.
            if (Column > maxColumn || minColumn > Column)
                return false;

            if (Row > maxRow || minRow > Row)
                return false;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetColumnSpan(int columnSpan) {
            // The old span is captured before the assignment, so replaying the entry restores it.
            var element = new {
                columnSpanBuf = ColumnSpan,
            };

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => SetColumnSpan(element.columnSpanBuf)), this);
            ColumnSpan = columnSpan;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRownSpan(int rowSpan) {
            // Same pattern as SetColumnSpan: the previous RowSpan is captured for the undo entry
            // first.
            var element = new {
                rowSpanBuf = RowSpan,
            };

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetRownSpan(element.rowSpanBuf)), this);
            RowSpan = rowSpan;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty() {
            // A cell counts as empty with no content, or with text content whose text is null or
            // whitespace. A cell whose text is only spaces is empty, while a badge or filter cell
            // never is.
            return content == null || (content is TextCellContentViewModel && string.IsNullOrWhiteSpace((content as TextCellContentViewModel).Text));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CellStyle GetStyle() {
            // Reads the alignmentContainer field directly, so taking a style does not create the
            // dialog. Until the dialog exists, the model's alignment is used. Background must
            // already be set, which SetModel guarantees.
            var result = new CellStyle();
            if (Content is IHasTemplatableFontOptionsViewModel) {
                result.FontOptions = (Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel().CloneByProto();
            }

            result.VerticalAlignment = alignmentContainer?.VerticalAlignment ?? Model.VerticalAlignment;
            result.HorizontalAlignment = alignmentContainer?.HorizontalAlignment ?? Model.HorizontalAlignment;
            result.Background = Background.GetModel().CloneByProto();
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasStyle() {
            // A cell can provide a style when its content has font options or its own alignment.
            return Content is IHasTemplatableFontOptionsViewModel || Content is IHasAlignment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyStyle(CellStyle style) {
            // The current style is captured with GetStyle, so undo reapplies it through
            // ApplyStyle. Font options change only when the style carries them and the content
            // supports them. Alignment goes through AlignmentDialog, which builds the dialog if
            // needed.
            var element = new {
                styleBuf = GetStyle(),
            };

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.ApplyStyle(element.styleBuf)), this);
            if (style.FontOptions != null && Content is IHasTemplatableFontOptionsViewModel) {
                (Content as IHasTemplatableFontOptionsViewModel).FontOptions.SetModel(style.FontOptions);
            }
            AlignmentDialog.Align(style.VerticalAlignment, style.HorizontalAlignment);
            Background.SetModel(style.Background);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTextContent(string text) {
            SetContent(new TextCellContentViewModel(new TextCellContent(text), UndoRedoManager, this, true));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetContent(ViewModelBase content) {
            // The previous content, possibly null, is kept for undo. The new content is
            // dereferenced below, so callers must not pass null.
            var element = new {
                contentBuf = Content,
            };
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetContent(element.contentBuf)), this);
            Content = content;
            content.Parent = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical) {
            IHasAlignment alignment;
            // Only content that implements IHasAlignment is changed. For any other content the
            // call does nothing and pushes no undo entry.
            if (Content is IHasAlignment) {
                alignment = Content.Cast<IHasAlignment>();
                var element = new {
                    horizontalBuf = alignment.HorizontalAlignment,
                    verticalBuf = alignment.VerticalAlignment,
                };

                // The undo entry stores the content's previous alignment, read before the two
                // assignments below.
                UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetAlignment(element.horizontalBuf, element.verticalBuf)), this, "Cell.SetAlignment");
                alignment.HorizontalAlignment = horizontal;
                alignment.VerticalAlignment = vertical;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetActualSizeToDefault() {
            // The size is never smaller than the minimum. If the spanned columns measure 40 while
            // MinWidth is 56, ActualWidth becomes 56.
            ActualWidth = Math.Max(MinWidth, ParentTable.GetColumnsActualWidth(Column, ColumnSpan));
            ActualHeight = Math.Max(MinHeight, ParentTable.GetRowsActualHeight(Row, RowSpan));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetMinResizingContainerBounds() {
            // Offsets are negated, so the rectangle starts at the table origin relative to this
            // cell and measures one column by one row. A cell at X 50 and Y 20 with a first column
            // of 60 and a first row of 20 gives (-50, -20, 60, 20).
            var bounds = ParentTable.GetCellBounds(this);
            return new Rect(-bounds.X, -bounds.Y,
                ParentTable.GetColumnActualWidth(Column),
                ParentTable.GetRowActualHeight(Row)
                );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetMaxResizingContainerBounds() {
            // The origin is the cell's size minus its last column and row. The extent reaches to
            // the table's far edges. Bounds (50,20,120,40), with a last column of 60, a last row
            // of 20 and a table of 300x100, give (60, 20, 250, 80).
            var bounds = ParentTable.GetCellBounds(this);
            return new Rect(bounds.Width - ParentTable.GetColumnActualWidth(Column + ColumnSpan - 1), bounds.Height - ParentTable.GetRowActualHeight(Row + RowSpan - 1),
                ParentTable.ActualWidth - bounds.X,
                ParentTable.ActualHeight - bounds.Y
                );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPadding(Thickness padding) {
            // The previous padding is captured together with this instance. Replaying the entry
            // calls SetPadding on that captured instance.
            var element = new {
                paddingBuf = Padding,
                buf = this,
            };

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => element.buf.SetPadding(element.paddingBuf)), this, "SetCellPadding");
            Padding = padding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() {
            // Prints column, row and content. An empty slot prints like "2,3 : null".
            return string.Format("{0},{1} : {2}", Column, Row, Content?.ToString() ?? "null");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetDragData() {
            // Empty cells return null, so there is nothing to drag from them.
            return IsEmpty() ? null : this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, ZenreVex.Model.Template<BorderOptions> template) {
            // Both changes are pushed inside one UndoTransaction, so they belong to a single
            // transaction on the manager.
            using (new UndoTransaction(UndoRedoManager)) {
                SetBorderThickness(borderThicknes);
                Border.SetValuesUndoable(customBorderOptions, template);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBorderThickness(Thickness borderThickness) {
            var element = new {
                borderThicknessBuf = BorderThickness,
            };

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetBorderThickness(element.borderThicknessBuf)), this);
            BorderThickness = borderThickness;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBorder(BorderOptions borderOptions) {
            // This change is not undoable. Sides that are currently non-zero are rebuilt through
            // ThicknessHelper and scaled by the options' EdgeValue, and sides at zero are passed
            // as off.
            BorderThickness = ThicknessHelper.Create(BorderThickness.Left > 0, BorderThickness.Top > 0, BorderThickness.Right > 0, BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsMultiEntity() {
            return Content is IMultiEntityContainer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetFilterId() {
            // A result of 0 means the content holds no filter. OnDragOver and GetDragDatas both
            // use 0 as that marker.
            return Content is IMultiEntityContainer<Filter> ? (Content as IMultiEntityContainer<Filter>).EntityId : 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetModelUndoable(StatsTableCell model) {
            // The snapshot goes through GetModel on a clone and is then cloned again, so the undo
            // entry holds a model that later edits to this cell do not touch.
            var element = new {
                modelBuf = GetModel(base.Model.CloneByProto()).CloneByProto(),
            };

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModelUndoable(element.modelBuf)), this, "StatsTableCell.SetModelUndoable");
            SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(StatsTableCell model) {
            // Spans are set before padding. The span setters use the previous padding, and the
            // Padding setter then recomputes both minimums with the model's padding.
            Column = model.Column;
            Row = model.Row;
            ColumnSpan = model.ColumnSpan;
            RowSpan = model.RowSpan;

            try {
                // A missing or invalid background, or one whose view model throws
                // InvalidOperationException, falls back to the default background. The border
                // below is handled the same way.
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(model.Background?.IsValid() == true ? model.Background : new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), UndoRedoManager, null);
            }
            catch (InvalidOperationException) {
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), UndoRedoManager, null);
            }
            BorderThickness = model.BorderThickness.ToThickness();

            try {
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(model.Border != null && model.Border.IsValid() ? model.Border : new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), UndoRedoManager, null);
            }
            catch (InvalidOperationException) {
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), UndoRedoManager, null);
            }

            Padding = model.Padding.ToThickness();

            // Missing content becomes an empty text cell, so Content is never null after SetModel.
            Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), UndoRedoManager, this);
            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
            ShowOnlyOnHero = model.ShowOnlyOnHero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StatsTableCell GetModel(StatsTableCell model) {
            // Writes into the model it is given and returns that same instance, so callers pass a
            // clone when the live model must stay unchanged.
            model.Column = Column;
            model.Row = Row;
            model.RowSpan = RowSpan;
            model.ColumnSpan = ColumnSpan;
            model.Background = Background.GetModelOrNull();
            model.Border = Border.GetModelOrNull();
            model.BorderThickness = BorderThickness.ToSerializableThickness();
            model.Padding = Padding.ToSerializableThickness();
            model.Content = Content.GetModelBase() as ProtoObject;

            // Alignment is written only if the dialog was ever built. Otherwise the model keeps
            // the alignment it already has.
            if (alignmentContainer != null) {
                model.VerticalAlignment = alignmentContainer.VerticalAlignment;
                model.HorizontalAlignment = alignmentContainer.HorizontalAlignment;
            }

            // If the options view model was never created, the stored model's options are carried
            // over unchanged.
            model.DisplayOptions = displayOptions?.GetModel() ?? Model.DisplayOptions;
            // When the opportunity range is not zero to infinity and its filter was not chosen by
            // hand, the opportunity filter follows the content's filter.
            if (model.DisplayOptions != null && !model.DisplayOptions.Opportunities.IsZeroToInf && !model.DisplayOptions.IsOpportunityFilterIdSetManually && model.Content is IFilterContainer) {
                model.DisplayOptions.OpportuniesFilterId = (model.Content as IFilterContainer).FilterId;
            }

            // Default options, or content that reports itself as default, are stored as null.
            if (model.DisplayOptions?.IsDefault() == true || (model.Content as IHasIsDefault)?.IsDefault() == true) {
                model.DisplayOptions = null;
            }

            model.ShowOnlyOnHero = ShowOnlyOnHero;
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDisplayOptionsChanged() {
            // Changes made while the options view model is loading a model are ignored here.
            // OnDisplayOptionsModelUpdated reports them instead.
            if (DisplayOptions.IsSettingModel) {
                return;
            }

            DisplayOptionsChanged?.Invoke(this);
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDisplayOptionsModelUpdated() {
            DisplayOptionsChanged?.Invoke(this);
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLastDisplayOptionsChanged() {
            DisplayOptionsChanged?.Invoke(this);
            // Unlike the other two handlers, this one also shows the marker when the cell is the
            // only selected cell, even if it is unfocused.
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && (IsFocused || (IsSelected && ParentTable.SelectedCells.Count == 1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsWide() {
            // Both conditions are checked, so a 1x2 cell is as wide as a 2x1 cell for IsMerged and
            // IsDefaultCell.
            return ColumnSpan > 1 || RowSpan > 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<object> GetDragDatas() {
            // The list holds the cell itself if it is not empty, and also the Filter entity when
            // the content holds a filter. An empty text cell yields an empty list.
            var result = new List<object>();
            if (!IsEmpty()) {
                result.Add(this);
            }

            int filterId = GetFilterId();
            if (filterId != 0) {
                result.Add(filterId.GetEntity<Filter>());
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnDragOver(Filter filter) {
            // A null filter, a filter with Id 0, or the filter the cell already shows is rejected.
            // Any other filter highlights the cell through OnMultiEntityDragOver.
            if (filter == null)
                return false;
            else if (filter.Id != 0 && (filter.Id == GetFilterId()))
                return false;
            else if (filter.Id != 0 && !(filter.Id == GetFilterId()))
                return OnMultiEntityDragOver(filter);
            else
                return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnDragOver(Badge badge) {
            // Dropping the badge the cell already shows is rejected. With a null badge the Id
            // comparison involves null, and the drop goes on to OnMultiEntityDragOver.
            if (Content is BadgeCellContentViewModel && (Content as BadgeCellContentViewModel).EntityId == badge?.Id) {
                return false;
            }

            return OnMultiEntityDragOver(badge);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnDragOver(ExpressionStat expressionStat) {
            // Same rule as for badges: the expression stat already in the cell is rejected, and
            // anything else is accepted and highlighted.
            if (Content is ExpressionStatCellContentViewModel && (Content as ExpressionStatCellContentViewModel).EntityId == expressionStat?.Id) {
                return false;
            }

            return OnMultiEntityDragOver(expressionStat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnDragOver(StatsTableCellViewModel cell) {
            // The cell is highlighted before the checks, so it lights up even when the drop is
            // then refused.
            if (!IsHighLighted) {
                ParentTable.UnhighlightAllCells();
                IsHighLighted = true;
            }

            // Only a different cell with the same shape is accepted. A 1x2 cell dragged onto a 1x1
            // cell returns false.
            if (cell == this)
                return false;
            else if (cell.ColumnSpan != ColumnSpan)
                return false;
            else if (cell.RowSpan != RowSpan)
                return false;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnMultiEntityDragOver(MultiEntity entity) {
            // Any already highlighted cell accepts at once. Otherwise every cell in the table is
            // unhighlighted first, so only one cell is highlighted at a time.
            if (IsHighLighted)
                return true;

            ParentTable.UnhighlightAllCells();
            IsHighLighted = true;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(Badge badge) {
            // The highlight is cleared before the content is replaced. The badge view model is
            // created with true and this cell, without the undo manager.
            IsHighLighted = false;

            SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(ExpressionStat expressionStat) {
            IsHighLighted = false;

            // The expression stat is wrapped in a StatCellContent and shown through its own view
            // model, which gets the undo manager. SetContent pushes the undo entry.
            SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, this));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(Filter filter) {
            IsHighLighted = false;

            // Filters use the same StatCellContent wrapper, with a filter view model. The previous
            // content stays available to undo through SetContent.
            SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, this));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(StatsTableCellViewModel cell) {
            // These checks mirror OnDragOver(StatsTableCellViewModel), so a drop delivered without
            // that test is still ignored for itself or for a different shape.
            if (cell == this)
                return;

            if (cell.ColumnSpan != ColumnSpan)
                return;

            if (cell.RowSpan != RowSpan)
                return;

            IsHighLighted = false;
            // The source cell's current state is copied, and its position is replaced with this
            // cell's, so this cell keeps its place in the grid.
            var model = cell.GetModel(cell.Model.CloneByProto()).CloneByProto();
            model.Column = Column;
            model.Row = Row;
            // This cell's current model is captured for undo before anything changes.
            var element = new {
                modelBuf = GetModel(base.Model.CloneByProto()).CloneByProto(),
            };

            // One undo entry restores the whole previous model through SetModelUndoable. It is
            // pushed before the edits, inside one transaction.
            using (new UndoTransaction(UndoRedoManager)) {
                UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModelUndoable(element.modelBuf)), this, "StatsTableCell.SetModelUndoableReceiveCell");

                // The background is replaced only when the source has one. The content is rebuilt,
                // and IsDisplayOptionsHidden and alignment are taken from the source. Spans,
                // padding, border and ShowOnlyOnHero are not touched here.
                if (model.Background != null) {
                    Background.SetModel(model.Background);
                    Background.Model = model.Background;
                }

                // A fresh view model is built from the copied content, so the two cells do not
                // share one content instance.
                Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), UndoRedoManager, this);
                IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
                // Alignment is applied only if the new content implements IHasAlignment. This call
                // also pushes its own entry inside the same transaction.
                SetAlignment(model.HorizontalAlignment, model.VerticalAlignment);
            }
        }
    }
}
