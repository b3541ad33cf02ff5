/*
 * View model for a diagram cell's content that mirrors the model's filter id and display flags,
 * keeps resize state while a drag thumb moves, and accepts filters or filter-holding cells dropped
 * onto it. SetModel copies model values into properties and GetModel writes them back into a given
 * model, so both must be kept in step when a flag is added. A resize runs OnDragStarted, then
 * OnDragDelta repeatedly, then OnDragCompleted; each delta clamps a rectangle to the parent cell's
 * min and max bounds and turns it into a margin. SetFilter and SetParentCell push their previous
 * value onto the undo manager before applying the new one.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class PostflopDiagramCellContentViewModel : ViewModelBase<PostflopDiagramCellContent>, IDragObserverViewModel, IResizableCellContent, IFilterContainer, IDropReceiver<Filter>, IDropReceiver<StatsTableCellViewModel>
    {
        /// <summary>
        /// Receives undo steps from SetFilter and SetParentCell, and wraps drag completion in a
        /// transaction.
        /// </summary>
        private readonly UndoRedoManager undoRedoManager;

        /// <summary>
        /// Resize controller created in the constructor around this instance; it is notified at
        /// drag start, on each delta and at completion.
        /// </summary>
        private readonly IDragObserver dragObserver;

        /// <summary>
        /// The model is applied through SetModel only when setModel is true, so a caller passing
        /// false keeps default property values until it calls SetModel itself.
        /// </summary>
        public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, StatsTableCellViewModel parentCell = null, UndoRedoManager undoRedoManager = null, bool setModel = true)
            : base(model, false, parentCell)
        {
            this.undoRedoManager = undoRedoManager;
            ParentCell = parentCell;
            dragObserver = new ResizableCellContentController { CellContent = this };
            if (setModel)
                SetModel(model);
        }

        private StatsTableCellViewModel parentCell;
        public StatsTableCellViewModel ParentCell
        {
            get
            {
                return parentCell;
            }
            set
            {
                parentCell = value;
            }
        }

        /// <summary>
        /// The filter id is copied first, which also resolves FilterName through the FilterId
        /// setter. Because ShowPercents and ShowHandsCount clear each other, a model with both true
        /// ends with ShowPercents false and ShowHandsCount true.
        /// </summary>
        public override void SetModel(PostflopDiagramCellContent model)
        {
            FilterId = model.FilterId;

            IsVertical = model.IsVertical;
            ShowPercents = model.ShowPercents;
            ShowHandsCount = model.ShowHandsCount;
            ShowWeakHandsPercent = model.ShowWeakHandsPercent;
            IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
            DivideValuesByWtsd = model.DivideValuesByWtsd;
        }

        /// <summary>
        /// Writes the current values into the passed model and returns that same instance rather
        /// than a new one.
        /// </summary>
        public override PostflopDiagramCellContent GetModel(PostflopDiagramCellContent model)
        {
            model.FilterId = this.FilterId;

            model.IsVertical = IsVertical;
            model.ShowPercents = ShowPercents;
            model.ShowHandsCount = ShowHandsCount;
            model.ShowWeakHandsPercent = ShowWeakHandsPercent;
            model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;
            model.DivideValuesByWtsd = this.DivideValuesByWtsd;

            return model;
        }

        private int filterId;
        public int FilterId
        {
            get
            {
                return filterId;
            }
            // Looks up the Filter entity for the new id and refreshes FilterName; if the lookup
            // returns null, FilterName becomes null.
            set
            {
                filterId = value;

                var filter = value.GetEntity<Filter>();
                FilterName = filter?.Name;

                RaisePropertyChanged(nameof(FilterId));
            }
        }

        private Thickness containerMargin;
        /// <summary>
        /// ContainerMargin, ResizingContainerBounds and HighlightingRectBounds are transient drag
        /// layout state, marked CompareIgnore and not carried by SetModel or GetModel.
        /// </summary>
        [CompareIgnore]
        public Thickness ContainerMargin
        {
            get
            {
                return containerMargin;
            }
            set
            {
                containerMargin = value;
                RaisePropertyChanged(nameof(ContainerMargin));
            }
        }

        private RectViewModel resizingContainerBounds;
        [CompareIgnore]
        public RectViewModel ResizingContainerBounds
        {
            get
            {
                return resizingContainerBounds;
            }
            set
            {
                resizingContainerBounds = value;
                RaisePropertyChanged(nameof(ResizingContainerBounds));
            }
        }

        private RectViewModel highlightingRectBounds;
        [CompareIgnore]
        public RectViewModel HighlightingRectBounds
        {
            get
            {
                return highlightingRectBounds;
            }
            set
            {
                highlightingRectBounds = value;
                RaisePropertyChanged(nameof(HighlightingRectBounds));
            }
        }

        /// <summary>
        /// The old parent is copied into a local so the undo lambda restores that cell, not
        /// whatever ParentCell holds when undo runs.
        /// </summary>
        public void SetParentCell(StatsTableCellViewModel cell)
        {
            var cachedCell = ParentCell;
            undoRedoManager.Push(x => x.SetParentCell(cachedCell), this, "");
            ParentCell = cell;
        }

        private bool isVertical;
        public bool IsVertical
        {
            get
            {
                return isVertical;
            }
            set
            {
                isVertical = value;
                RaisePropertyChanged(nameof(IsVertical));
            }
        }

        private bool showPercents;
        public bool ShowPercents
        {
            get
            {
                return showPercents;
            }
            set
            {
                showPercents = value;
                // Only setting true clears the other flag, so the two never recurse into each
                // other and at most one ends up true; setting false leaves ShowHandsCount as it
                // is.
                if (value)
                {
                    ShowHandsCount = false;
                }
                RaisePropertyChanged(nameof(ShowPercents));
            }
        }

        private bool showHandsCount;
        public bool ShowHandsCount
        {
            get
            {
                return showHandsCount;
            }
            set
            {
                showHandsCount = value;
                // Mirror of ShowPercents: turning this on turns ShowPercents off.
                if (value)
                {
                    ShowPercents = false;
                }
                RaisePropertyChanged(nameof(ShowHandsCount));
            }
        }

        private bool showWeakHandsPercent;
        public bool ShowWeakHandsPercent
        {
            get
            {
                return showWeakHandsPercent;
            }
            set
            {
                showWeakHandsPercent = value;
                RaisePropertyChanged(nameof(ShowWeakHandsPercent));
            }
        }

        private bool indicatorsHasEqualSizes;
        public bool IndicatorsHasEqualSizes
        {
            get
            {
                return indicatorsHasEqualSizes;
            }
            set
            {
                indicatorsHasEqualSizes = value;
                RaisePropertyChanged(nameof(IndicatorsHasEqualSizes));
            }
        }

        private bool divideValuesByWtsd;
        public bool DivideValuesByWtsd
        {
            get
            {
                return divideValuesByWtsd;
            }
            set
            {
                divideValuesByWtsd = value;
                RaisePropertyChanged(nameof(DivideValuesByWtsd));
            }
        }

        private string filterName;
        public string FilterName
        {
            get
            {
                return filterName;
            }
            set
            {
                filterName = value;
                RaisePropertyChanged(nameof(FilterName));
            }
        }

        /// <summary>
        /// The resize rectangle starts at the origin with the content's current size, so later
        /// deltas are applied to 0, 0, actualWidth, actualHeight.
        /// </summary>
        public void OnDragStarted(double actualWidth, double actualHeight)
        {
            dragObserver.OnDragStarted();
            ContainerMargin = new Thickness();
            ResizingContainerBounds = new RectViewModel(new Rect(0, 0, actualWidth, actualHeight));
        }

        /// <summary>
        /// Controller completion and the reset of margin and highlight rectangle are grouped in one
        /// UndoTransaction.
        /// </summary>
        public void OnDragCompleted()
        {
            using (new UndoTransaction(undoRedoManager, "PostlopDiagram.OnDragCompleted"))
            {
                dragObserver.OnDragCompleted();

                ContainerMargin = new Thickness();

                HighlightingRectBounds = new RectViewModel(new Rect());
            }
        }

        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            // A thumb with Stretch alignment on either axis produces no resize.
            if (thumbHorizontalAlignment == HorizontalAlignment.Stretch ||
            thumbVerticalAlightment == VerticalAlignment.Stretch)
                return;

            // The helper turns the raw shift and the thumb's side into changes of position and
            // size.
            DeltaSize delta = ResizingHelper.GetShiftDeltaSize(shiftX, shiftY, thumbHorizontalAlignment, thumbVerticalAlightment);
            var minBounds = ParentCell.GetMinResizingContainerBounds();
            var maxBounds = ParentCell.GetMaxResizingContainerBounds();
            // Width and height are floored at 0 here; afterwards X, Y, Width and Height are each
            // clamped on their own between the parent's min and max bounds, e.g. min width 20, max
            // 100 and raw width 130 give 100.
            var newBounds = new Rect(ResizingContainerBounds.X + delta.X, ResizingContainerBounds.Y + delta.Y,
                System.Math.Max(0, ResizingContainerBounds.Width + delta.Width), System.Math.Max(0, ResizingContainerBounds.Height + delta.Height));
            ResizingContainerBounds = new RectViewModel(new Rect(System.Math.Min(maxBounds.X, System.Math.Max(minBounds.X, newBounds.X)),
                System.Math.Min(maxBounds.Y, System.Math.Max(minBounds.Y, newBounds.Y)),
                System.Math.Min(maxBounds.Width, System.Math.Max(minBounds.Width, newBounds.Width)),
                System.Math.Min(maxBounds.Height, System.Math.Max(minBounds.Height, newBounds.Height))));
            // Left and top are the rectangle's offsets, right and bottom the space left in the
            // parent cell: for a 200 by 100 cell and bounds 10, 5, 150, 80 the margin is 10, 5,
            // 40, 15.
            ContainerMargin = new Thickness(ResizingContainerBounds.X,
                ResizingContainerBounds.Y,
                -ResizingContainerBounds.X - ResizingContainerBounds.Width + ParentCell.ActualWidth,
                -ResizingContainerBounds.Y - ResizingContainerBounds.Height + ParentCell.ActualHeight);

            // The controller is notified only after bounds and margin are updated.
            dragObserver.OnDragDelta();
        }

        /// <summary>
        /// The old id is saved as an int and resolved to a Filter again at undo time; a null filter
        /// sets id 0 and clears the name.
        /// </summary>
        public void SetFilter(Filter filter)
        {
            int filterIdBuf = FilterId;
            undoRedoManager.Push(x => x.SetFilter(filterIdBuf.GetEntity<Filter>()), this, "PostflopDiagram.SetFilter");

            FilterId = filter?.Id ?? 0;
            FilterName = filter?.Name;
        }

        /// <summary>
        /// A dragged filter clears every highlight in the parent table and is always accepted.
        /// </summary>
        public bool OnDragOver(Filter obj)
        {
            ParentCell.ParentTable.UnhighlightAllCells();
            return true;
        }

        public void Receive(Filter filter)
        {
            SetFilter(filter);
        }

        /// <summary>
        /// A dragged cell is accepted only when its content implements
        /// IMultiEntityContainer&lt;Filter&gt;.
        /// </summary>
        public bool OnDragOver(StatsTableCellViewModel cell)
        {
            ParentCell.ParentTable.UnhighlightAllCells();
            return cell.Content is IMultiEntityContainer<Filter>;
        }

        /// <summary>
        /// The dropped cell's filter id is resolved and applied through SetFilter, so the change is
        /// undoable.
        /// </summary>
        public void Receive(StatsTableCellViewModel cell)
        {
            SetFilter(cell.GetFilterId().GetEntity<Filter>());
        }
    }
}
