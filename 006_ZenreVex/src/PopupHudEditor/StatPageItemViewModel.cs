/*
 * View model for one item placed on a HUD page: it copies the model's bounds, display options and
 * border into child view models and writes them back through GetModel. Dragging runs in a fixed
 * order: OnDragStarted creates the drag observer and opens an undo transaction, OnDragDelta turns
 * each thumb movement into a DeltaSize, Shift applies it and pushes its inverse, and
 * OnDragCompleted closes the transaction. The class also computes bounds relative to the root by
 * walking up the parents and clips the item to its ancestor page items. Finally, it can mass-clone
 * itself together with its content.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Common;
using H2N = ZenreVex;
using System.Linq;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel, H2N.Common.ISelectable<StatPageItemViewModel>, H2N.Common.ISelectable, IParent, IDragObserverViewModel, IMassCloneable, H2N.Common.IHasIsDisplayOptionsHidden
    {
        /// <summary>
        /// Shift and SetBounds push their inverse operations here, and a drag groups its steps into
        /// one transaction.
        /// </summary>
        public readonly UndoRedoManager UndoRedoManager;

        /// <summary>
        /// Raised by the IsSelected setter on every assignment of true, even if the item was
        /// already selected; Unselected works the same way for false.
        /// </summary>
        public event Action<StatPageItemViewModel> Selected;
        public event Action<StatPageItemViewModel> Unselected;

        /// <summary>
        /// Created anew by each OnDragStarted; OnDragDelta and OnDragCompleted call it without a
        /// null check, so a drag must begin with OnDragStarted.
        /// </summary>
        public IDragObserver DragObserver;

        private Guid idInPage;
        /// <summary>
        /// MinXPosition and MinYPosition limit moves: a move is accepted only if the new X and Y
        /// are strictly greater than these values.
        /// </summary>
        public double MinXPosition;
        public double MinYPosition;
        private double minWidth;
        private double minHeight;
        private RectViewModel bounds;
        private DisplayOptionsViewModel displayOptions;
        private bool isDisplayOptionsHidden;
        private ViewModelBase content;
        private bool isSelected;
        private bool isEdgeResizingAllowed;
        private bool isDisplayOptionsMarkerShown;
        private BorderOptionsViewModel border;
        protected Rect PreviewDragBounds; //Bounds before dragging began
        /// <summary>
        /// Set when OnDragStarted found a NaN width or height and replaced both with the rendered
        /// size, so OnDragCompleted can set them back to NaN.
        /// </summary>
        protected bool IsBoundsNan;
        private UndoTransaction undoTransaction;
        private ICommand copyPageItemCommand;

        /// <summary>
        /// Content is assigned before SetModel, and its setter makes this item the content's
        /// parent.
        /// </summary>
        public StatPageItemViewModel(StatPageItem model, ViewModelBase content, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            Content = content;
            SetModel(model);
            CopyPageItemCommand = new RelayCommand(CopyPageItem);
        }

        public override void SetModel(StatPageItem model)
        {
            // Bounds are rounded on load and again when written back in SetModelSpecific.
            Bounds = new RectViewModel(model.Bounds.Rounded());
            // A null model value becomes a fresh default instance, so there is always an object to
            // edit; the marker shows only when the model had non-default options.
            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();
            // The subscription keeps the marker in step with later edits.
            DisplayOptions.Changed += OnDisplayOptionsChanged;
            Border = new BorderOptionsViewModel(model.Border);
            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
        }

        public override StatPageItem GetModel(StatPageItem model)
        {
            SetModelSpecific(model);
            // The content's model comes from GetModelBase and is cast to ProtoObject.
            model.Content = (ProtoObject)Content.GetModelBase();
            return model;
        }

        /// <summary>
        /// Default display options are stored as null, which SetModel reads back as defaults.
        /// GetModel and MassClone both use this method.
        /// </summary>
        private StatPageItem SetModelSpecific(StatPageItem a)
        {
            a.Bounds = Bounds.GetModel().Rounded();
            a.DisplayOptions = DisplayOptions.GetModel();
            if (a.DisplayOptions.IsDefault())
                a.DisplayOptions = null;
            a.Border = Border.GetModel();

            return a;
        }

        #region EditorViewModel properties

        public Guid IdInPage
        {
            get { return this.idInPage; }
            set { this.idInPage = value; }
        }

        /// <summary>
        /// Page item minimal width
        /// </summary>
        public double MinWidth
        {
            get { return minWidth; }
            set
            {
                minWidth = value;
                RaisePropertyChanged("MinWidth");
            }
        }

        /// <summary>
        /// Page item minimal hegiht
        /// </summary>
        public double MinHeight
        {
            get { return minHeight; }
            set
            {
                minHeight = value;
                RaisePropertyChanged("MinHeight");
            }
        }

        public RectViewModel Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                RaisePropertyChanged("Bounds");
            }
        }

        public DisplayOptionsViewModel DisplayOptions
        {
            get { return displayOptions; }
            set
            {
                displayOptions = value;
                RaisePropertyChanged("DisplayOptions");
            }
        }

        public bool IsDisplayOptionsHidden
        {
            get { return isDisplayOptionsHidden; }
            set
            {
                isDisplayOptionsHidden = value;
                RaisePropertyChanged("IsDisplayOptionsHidden");
            }
        }


        /// <summary>
        /// The setter makes this item the parent of the new content, so parent walks that start
        /// from the content reach this item.
        /// </summary>
        public ViewModelBase Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value != null)
                    value.Parent = this;
                RaisePropertyChanged("Content");
            }
        }

        
        /// <summary>
        /// Setting true notifies the nearest EditorViewModel ancestor with Content. The events and
        /// PropertyChanged fire on every assignment, even when the value does not change.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (value == true)
                {
                    Selected?.Invoke(this);
                    var editorViewModel = ViewModelTreeHelper.FindParent<EditorViewModel>(this);
                    if (editorViewModel != null)
                    {
                        editorViewModel.OnItemInWorkingAreaSelected(Content);
                    }
                }
                else
                {
                    Unselected?.Invoke(this);
                }

                if (isSelected != value)
                {
                    isSelected = value;
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Select on working area
        /// </summary>
        public void Select()
        {
            IsSelected = true;
        }

        public bool IsEdgeResizingAllowed
        {
            get { return isEdgeResizingAllowed; }
            set
            {
                isEdgeResizingAllowed = value;
                RaisePropertyChanged("IsEdgeResizingAllowed");
            }
        }

        public bool IsDisplayOptionsMarkerShown
        {
            get { return isDisplayOptionsMarkerShown; }
            set
            {
                isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged("IsDisplayOptionsMarkerShown");
            }
        }

        public BorderOptionsViewModel Border
        {
            get { return border; }
            set
            {
                border = value;
                RaisePropertyChanged("Border");
            }
        }

        public ICommand CopyPageItemCommand
        {
            get { return copyPageItemCommand; }
            set { copyPageItemCommand = value; }
        }

        /// <summary>
        /// The buffer receives a one-element list that holds this view model itself.
        /// </summary>
        private void CopyPageItem()
        {
            H2N.Common.Buffer.SetData(new List<StatPageItemViewModel>() { this });
        }

        #endregion EditorViewModel properties

        /// <summary>
        /// If width or height is NaN, both are replaced by the rendered size so that deltas can be
        /// added to them. For example, a NaN width with actualWidth 120 becomes 120 for the drag.
        /// The unnamed transaction groups every Shift pushed during the drag.
        /// </summary>
        public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            DragObserver = new StatPageItemDragObserver(this);
            DragObserver.OnDragStarted();
            PreviewDragBounds = Bounds.GetModel();

            if (double.IsNaN(Bounds.Width) || double.IsNaN(Bounds.Height))
            {
                IsBoundsNan = true;
                Bounds.Width = actualWidth;
                Bounds.Height = actualHeight;
            }

            undoTransaction = new UndoTransaction(String.Empty);
            UndoRedoManager.StartTransaction(undoTransaction);
        }

        public virtual void OnDragCompleted()
        {
            // If either dimension was NaN at the start, both are set back to NaN here, so only the
            // change in position remains.
            DragObserver.OnDragCompleted();
            if (IsBoundsNan)
            {
                Bounds.Width = double.NaN;
                Bounds.Height = double.NaN;
                IsBoundsNan = false;
            }
            UndoRedoManager.EndTransaction(undoTransaction);
        }

        /// <summary>
        /// The thumb's alignment picks which edges move; the DeltaSize arguments are read by Shift
        /// as X, Y, Width and Height. The top thumb shifts Y and shrinks Height by the same amount,
        /// so the bottom edge stays put: Height 100, MinHeight 20, shiftY 30 gives Y+30 and Height
        /// 70. The edge thumbs check the minimum size here, the corner thumbs leave it to the
        /// clamping in Shift, and any other combination is a plain move.
        /// </summary>
        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize resizeDelta = null;
            if (thumbHorizontalAlignment == HorizontalAlignment.Center &&
                thumbVerticalAlightment == VerticalAlignment.Top)
            {
                if (Bounds.Height - shiftY >= MinHeight)
                    resizeDelta = new DeltaSize(0, shiftY, 0, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center &&
                     thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                if (Bounds.Height + shiftY >= MinHeight)
                    resizeDelta = new DeltaSize(0, 0, 0, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left &&
                     thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width - shiftX >= MinWidth)
                    resizeDelta = new DeltaSize(shiftX, 0, -shiftX, 0);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right &&
                     thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width + shiftX >= MinWidth)
                    resizeDelta = new DeltaSize(0, 0, shiftX, 0);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left &&
                     thumbVerticalAlightment == VerticalAlignment.Top)
            {
                resizeDelta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                resizeDelta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                resizeDelta = new DeltaSize(0, shiftY, shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment  == VerticalAlignment.Bottom)
            {
                resizeDelta = new DeltaSize(0, 0, shiftX, shiftY);
            }
            else
            {
                // A move that fails the position check is dropped entirely for this step.
                var shiftedBounds = Bounds.GetModel().Shift(shiftX, shiftY);
                if (shiftedBounds.X > MinXPosition && shiftedBounds.Y > MinYPosition)
                {
                    resizeDelta = new DeltaSize(shiftX, shiftY, 0, 0);
                }
            }

            // The drag observer hears only about steps that were actually applied.
            if (resizeDelta != null && CanShift(resizeDelta))
            {
                Shift(resizeDelta);
                DragObserver.OnDragDelta();
            }

        }

        /// <summary>
        /// Derived types can refuse a delta here; the base class accepts every delta.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }

        /// <summary>
        /// The undo action negates the delta and applies it again. If a dimension is NaN when undo
        /// runs, the size captured now stands in while the arithmetic is done, and NaN is put back
        /// afterwards.
        /// </summary>
        public virtual void Shift(DeltaSize delta)
        {
            var curWidth = Bounds.Width;
            var curheight = Bounds.Height;

            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x =>
            {
                var wasWidthNaN = false;
                var wasHeightNaN = false;

                if (double.IsNaN(x.Bounds.Width))
                {
                    x.Bounds.Width = curWidth;
                    wasWidthNaN = true;
                }

                if (double.IsNaN(x.Bounds.Height))
                {
                    x.Bounds.Height = curheight;
                    wasHeightNaN = true;
                }

                this.Shift(delta.GetMultiplied(-1));

                if (wasWidthNaN)
                {
                    x.Bounds.Width = double.NaN;
                }

                if (wasHeightNaN)
                {
                    x.Bounds.Height = double.NaN;
                }
            }), this);

            // The delta is added first, then the size is clamped and all four values are rounded.
            // For example, Width 50 with delta.Width -20 gives 30, which is raised to a MinWidth
            // of 40.
            Bounds.X += delta.X;
            Bounds.Y += delta.Y;
            Bounds.Width += delta.Width;
            Bounds.Height += delta.Height;
            Bounds.Width = Math.Max(Bounds.Width, MinWidth).RoundDeviation();
            Bounds.Height = Math.Max(Bounds.Height, MinHeight).RoundDeviation();
            Bounds.X = Bounds.X.RoundDeviation();
            Bounds.Y = Bounds.Y.RoundDeviation();
        }

        /// <summary>
        /// The undo value comes from Bounds.GetModel before the new rectangle is applied; undo
        /// calls SetBounds with that value.
        /// </summary>
        public void SetBounds(Rect bounds)
        {
            var boundsBuf = Bounds.GetModel(bounds);

            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x =>
            {
                x.SetBounds(boundsBuf);
            }), this, "SetBounds");

            Bounds.SetModel(bounds);
        }

        public IEnumerable<object> GetChildren()
        {
            // Content is the only child.
            yield return Content;
        }

        /// <summary>
        /// Gets thickness between page item content and page item boundary.
        /// Returns the popup's non working area thickness for popup content, otherwise 2.
        /// </summary>
        /// <returns></returns>
        public Thickness GetGapBetweenContent()
        {
            // The fallback of 2 matches the +2 indent that GetBoundsRelativeToRoot adds for each
            // ancestor page item.
            if (Content is PopupViewModel)
            {
                return Content.Cast<PopupViewModel>().GetNonWorkingAreaThickness();
            }
            return new Thickness(2);
        }

        /// <summary>
        /// Walks up through IHasParent, adding each ancestor page item's X and Y plus 2 and each
        /// popup's left and top margin. The walk stops at the first parent that is not IHasParent.
        /// For example, own X 10 inside an item at X 50 gives 62.
        /// </summary>
        public Rect GetBoundsRelativeToRoot()
        {
            Rect bounds = Bounds.GetModel();
            var parent = Parent;
            while (parent != null)
            {
                if (parent is StatPageItemViewModel)
                {
                    var itemBounds = ((StatPageItemViewModel)parent).Bounds;
                    bounds.Offset(itemBounds.X + 2, itemBounds.Y + 2); // indent
                }

                if (parent is PopupViewModel)
                {
                    var popupMargin = parent.Cast<PopupViewModel>().GetNonWorkingAreaThickness();
                    bounds.Offset(popupMargin.Left, popupMargin.Top);
                }

                parent = (parent as IHasParent)?.Parent;
            }
            return bounds;
        }

        public Rect GetVisibleBoundsRelativeToRoot()
        {
            Rect result = new Rect();
            Rect visibleBounds;
            // Position comes from the root-relative bounds and size from the clipped visible
            // bounds; an invisible item yields the default Rect.
            result = GetBoundsRelativeToRoot();
            visibleBounds = GetVisibleBounds();
            if (visibleBounds == new Rect())
            {
                return new Rect();
            }
            return new Rect(
                result.X,
                result.Y,
                visibleBounds.Width,
                visibleBounds.Height
            );
        }

        /// <summary>
        /// Get rect which is visible.
        /// If this page item lies outside the visible area of its parent page item this method returns a default rect.
        /// </summary>
        /// <returns></returns>
        public Rect GetVisibleBounds()
        {
            var bounds = Bounds.GetModel();

            // The recursion climbs one page item ancestor at a time; an item with no such ancestor
            // returns its full bounds.
            var parent = ViewModelTreeHelper.FindParent<StatPageItemViewModel>(this);

            if (parent == null)
                return bounds;

            var parentBounds = parent.GetVisibleBounds();
            // Clips against the parent's visible size using this item's own X and Y. For example,
            // a parent visible width of 100 with X 80 and Width 50 gives a visible width of 20. An
            // invisible parent has width 0, so the result is not positive and the item is
            // invisible too.
            var visibleWidth = Math.Min(Bounds.Width, parentBounds.Width - Bounds.X);

            var visibleHeight = Math.Min(Bounds.Height, parentBounds.Height - Bounds.Y);

            if (visibleWidth > 0 && visibleHeight > 0)
                return new Rect(Bounds.X, Bounds.Y, visibleWidth, visibleHeight);

            return new Rect();
        }

        public bool HasVisibleBounds()
        {
            // The default Rect is the marker for "not visible".
            return GetVisibleBounds() != new Rect();
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            ViewModelBase content;
            StatPageItem clonedModel;

            // Content that is IMassCloneable clones itself. A filter container gets a proto clone
            // and, if its filter resolves, a cloned filter's Id. Any other content gets a plain
            // proto clone.
            if (Content is IMassCloneable)
            {
                content = Content.Cast<IMassCloneable>().MassClone(dialogResult, null, massCloneHelper);
            }
            else if (Content is IFilterContainer)
            {
                content = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
                var filterContainer = (IFilterContainer)content;
                var filter = filterContainer.FilterId.GetFilter();
                if (filter != null)
                    filterContainer.FilterId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
            }
            else
            {
                content = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
            }
            // The item's own settings go into a fresh StatPageItem, which is then proto-cloned;
            // display options are changed only when both dialog flags are set.
            clonedModel = SetModelSpecific(new StatPageItem()).CloneByProto();
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                massCloneHelper.SetDisplayOptions(clonedModel.GetOrCreateDisplayOptions(), dialogResult);
            }
            // The content was built with a null parent; the new item's Content setter makes the
            // new item its parent.
            return new StatPageItemViewModel(clonedModel, content, UndoRedoManager, parent);
        }       

        private void OnDisplayOptionsChanged()
        {
            // The marker is shown whenever the current options differ from the defaults.
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault();
        }
    }

}
