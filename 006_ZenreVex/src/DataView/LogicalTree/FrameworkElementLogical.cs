/*
 * Describes user interface elements as plain objects in a logical tree and turns them into WPF
 * elements on request. The abstract base keeps layout settings (margin, alignments, grid cell and
 * spans, dock side) and a child list whose entries point back through Parent. Subclasses build
 * their element in GetRootView and attach child elements through the AddChild, RemoveChild and
 * GetChildrenViews hooks. SetProperties copies the shared layout settings onto any element.
 * BorderLogical builds a Border and sets its own brushes and thickness first, then the shared
 * settings, then an optional popup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.DataView.LogicalTree.Helpers;

namespace ZenreVex.DataView
{
    public class BorderLogical : FrameworkElementLogical
    {
        public Thickness BorderThickness;
        /// <summary>
        /// Brush key passed to BrushCache; when null, the Border's BorderBrush is left unchanged.
        /// </summary>
        public string BorderBrush;
        public string Background;

        /// <summary>
        /// Optional; when null, UpdateView assigns no popup.
        /// </summary>
        public IAssignPopupHelper AssignPopupHelper;

        /// <summary>
        /// Children stays null here, so AddLogicalChild, FirstChild and GetAllChildren need it
        /// assigned first.
        /// </summary>
        public BorderLogical()
        {
        }

        /// <summary>
        /// A border around the given element.
        /// </summary>
        public BorderLogical(FrameworkElementLogical child)
        {
            // The list must exist before AddLogicalChild appends to it and sets the child's
            // Parent.
            Children = new List<FrameworkElementLogical>();
            AddLogicalChild(child);
        }

        public override FrameworkElement GetRootView()
        {
            return UpdateView(new Border());
        }

        /// <summary>
        /// A Border holds a single Child, so each call replaces the element set by the previous
        /// one.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as Border).Child = child;
        }

        public FrameworkElement UpdateView(FrameworkElement view)
        {
            Border border;

            // Throws InvalidCastException if the passed element is not a Border.
            border = (Border)view;

            if (BorderBrush != null)
                border.BorderBrush = global::Common.BrushCache.Default.GetBrush(BorderBrush);

            // Applied even when unset, so a default Thickness gives a border of zero width.
            border.BorderThickness = BorderThickness;

            if (Background != null)
                border.Background = global::Common.BrushCache.Default.GetBrush(Background);

            // Shared layout settings are applied after the Border-specific ones.
            SetProperties(border);

            // Runs last, so the helper receives a fully configured border.
            AssignPopupHelper?.AssignPopup(border);

            return view;
        }
    }

    [ProtoBuf.ProtoContractAttribute]
    public abstract class FrameworkElementLogical
    {
        /// <summary>
        /// Set by AddLogicalChild; RemoveLogicalChild does not clear it.
        /// </summary>
        public FrameworkElementLogical Parent;
        public FrameworkElement RootView { get; set; }
        public bool IsInitialized;
        public bool RequiresUpdate;

        public Thickness Margin;
        public VerticalAlignment VerticalAlignment;
        public HorizontalAlignment HorizontalAlignment;
        public List<FrameworkElementLogical> Children;

        /// <summary>
        /// SetProperties writes Column and Row only when above 0 and the spans only when above 1,
        /// so lower values leave the element's Grid defaults untouched.
        /// </summary>
        public int Column;
        public int Row;
        public int ColumnSpan;
        public int RowSpan;

        public bool IsRemovedFromVisualTree;
        
        /// <summary>
        /// Null means no dock side is written to the element.
        /// </summary>
        public Dock? Dock;
    
        public abstract FrameworkElement GetRootView();
        /// <summary>
        /// No-op by default; container subclasses override it to attach child elements.
        /// </summary>
        public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
        {

        }
        
        public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {

        }
        
        public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            yield break;
        }

        public virtual void PopulateRootView(FrameworkElement rootView)
        {

        }

        public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return rootView;
        }

        /// <summary>
        /// Null when the list is empty.
        /// </summary>
        public FrameworkElementLogical FirstChild => Children.Count > 0 ? Children[0] : null;

        public void AddLogicalChild(FrameworkElementLogical child)
        {
            child.Parent = this;
            Children.Add(child);
        }
        
        public void RemoveLogicalChild(FrameworkElementLogical child)
        {
            if(child == null)
            {
                throw new ArgumentNullException("child");
            }

            // Children may be null, and removing an absent child does nothing, but the child is
            // flagged as removed either way.
            Children?.Remove(child);
            child.IsRemovedFromVisualTree = true;
        }

        public T SetProperties<T>(T el) where T : FrameworkElement
        {
            el.Margin = Margin;
            el.VerticalAlignment = VerticalAlignment;
            el.HorizontalAlignment = HorizontalAlignment;
            
            // Example: SetColumnRow(2, 0) writes column 2, skips row 0, and skips both spans of 1.
            if(Column > 0)
            {
                Grid.SetColumn(el, Column);
            }

            if(Row > 0)
            {
                Grid.SetRow(el, Row);
            }

            if(ColumnSpan > 1)
            {
                Grid.SetColumnSpan(el, ColumnSpan);
            }

            if(RowSpan > 1)
            {
                Grid.SetRowSpan(el, RowSpan);
            }

            if(Dock.HasValue)
            {
                System.Windows.Controls.DockPanel.SetDock(el, Dock.Value);
            }

            return el;
        }

		public FrameworkElementLogical AlignTopLeft()
		{
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
            return this;
		}

        public FrameworkElementLogical AlignToCenter()
        {
            VerticalAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Center;
            return this;
        }

        /// <summary>
        /// Only left is required: WithMargin(5) gives a margin of 5,0,0,0.
        /// </summary>
        public FrameworkElementLogical WithMargin(double left, double top = 0, double right = 0, double bottom = 0)
        {
            Margin = new Thickness(left, top, right, bottom);
            return this;
        }

        /// <summary>
        /// Walks depth-first, yielding each child before its descendants. For A with children B
        /// (holding C) and D, it yields B, C, D.
        /// </summary>
        public IEnumerable<FrameworkElementLogical> GetAllChildren()
        {
            foreach (var child in Children)
            {
                yield return child;
             
                foreach (var subChild in child.GetAllChildren())
                {
                    yield return subChild;
                }
            }
        }
        
        public FrameworkElementLogical SetColumnRow(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            Column = column;
            Row = row;

            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
            
            return this;
        }
    }
}
