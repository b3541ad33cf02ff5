/*
 * Draws one cell of a stats table editor on a grid panel and keeps it in step with a
 * StatsTableCellViewModel taken from DataContext. OnInitialized builds the children and subscribes
 * to the view model, and OnViewModelPropertyChanged then routes each property change to a handler
 * that adds, removes or updates a child. The children stack as a background border, then the
 * content presenter, then selection overlays and a corner marker, ordered by insertion index and
 * ZIndex. Two flag fields record which selection overlay is currently in Children, and
 * AddFocusBorder and HandleMouseLeftButtonDownFocus check both so the two overlays are never shown
 * at once.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableCellViewManual : Common.SimpleGrid
    {
        StatsTableCellViewModel viewModel;
        /// <summary>
        /// Filled overlay shown while the cell is selected or highlighted; its presence is tracked
        /// by mouseEntered.
        /// </summary>
        Border selectionBorder;
        /// <summary>
        /// Unfilled outline shown while the cell is focused; its presence is tracked by
        /// mouseLeftButtonDown.
        /// </summary>
        Border selectionBorder2;
        Rectangle displayOptionsMarker;
        ContentPresenter contentPresenter;
        public Border RootBorder;
        /// <summary>
        /// One converter instance shared by every cell, used for the RootBorder brush binding.
        /// </summary>
        static StringOrNullToBrushConverter borderColorConverter = new StringOrNullToBrushConverter();
        bool mouseEntered = false;

        bool mouseLeftButtonDown = false;

        /// <summary>
        /// Read from DataContext on first use and cached, so the cell keeps the same view model for
        /// its lifetime.
        /// </summary>
        StatsTableCellViewModel ViewModel => viewModel ?? (viewModel = DataContext as StatsTableCellViewModel);

        protected override void OnInitialized(EventArgs e1)
        {
            base.OnInitialized(e1);
            // Registers the cell as both drag source and drop target, and the transparent
            // background lets the whole area take hits.
            DragDropController.SetIsDragSource(this, true);
            this.Background = Brushes.Transparent;
            // Runs before the content presenter exists, so the background border, if any, is
            // appended first and ends up beneath the content.
            InitializeBackground();
            this.MinWidth = ViewModel.MinWidth;
            this.MinHeight = ViewModel.MinHeight;
            ViewModel.PropertyChanged += new PropertyChangedEventHandler(OnViewModelPropertyChanged);
            ViewModel.Background.ValueChanged += OnBackgroundChanged;
            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
            DragDropController.SetIsDropTarget(this, true);
            AllowDrop = true;
            contentPresenter = new ContentPresenter();
            contentPresenter.Margin = ViewModel.Padding;
            Children.Add(contentPresenter);
            contentPresenter.Content = ViewModel.Content;
            SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
        }

        void OnBackgroundChanged(CellBackgroundViewModel _) => InitializeBackground();

        /// <summary>
        /// Writes the measured size back to the view model so code working only with the view model
        /// can read the rendered cell size.
        /// </summary>
        void OnSizeChanged(object _, System.Windows.SizeChangedEventArgs e)
        {
            ViewModel.ActualHeight = ActualHeight;
            ViewModel.ActualWidth = ActualWidth;
        }

        /// <summary>
        /// Dispatches on the property name; any name not listed here is ignored.
        /// </summary>
        void OnViewModelPropertyChanged(object _, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MinHeight")
            {
                this.MinHeight = ViewModel.MinHeight;
                return;
            }
            if (e.PropertyName == "IsFocused")
            {
                HandleFocus(ViewModel.IsFocused);
                return;
            }
            if (e.PropertyName == "IsSelected")
            {
                HandleSelection(ViewModel.IsSelected);
                return;
            }
            if (e.PropertyName == "Content")
            {
                HandleContentChange(ViewModel.Content);
                return;
            }
            if (e.PropertyName == "IsDisplayOptionsMarkerShown")
            {
                OnDisplayOptionsMarkerShownChanged();
                return;
            }
            if (e.PropertyName == "Padding")
            {
                OnPaddingChanged();
                return;
            }
            if (e.PropertyName == "IsHighLighted")
            {
                OnHighLightingChanged();
                return;
            }
            if (e.PropertyName == "Background" || e.PropertyName == "BorderThickness")
            {
                InitializeBackground();
                return;
            }
            if (e.PropertyName == "ColumnSpan" || e.PropertyName == "RowSpan")
            {
                // A span change alters the layout the parent StatsTableGrid draws, so that grid is
                // asked to redraw; a cell outside such a grid does nothing.
                var parent = this.FindParent<StatsTableGrid>();
                if (parent == null)
                {
                    return;
                }
                parent.InvalidateVisual();
                return;
            }
            if (e.PropertyName == "MinWidth")
            {
                this.MinWidth = ViewModel.MinWidth;
                return;
            }
        }

        void OnHighLightingChanged() => HandleSelection(ViewModel.IsHighLighted);

        void OnPaddingChanged() => contentPresenter.Margin = ViewModel.Padding;

        /// <summary>
        /// Idempotent: showing an already shown marker or hiding an absent one returns without
        /// touching Children.
        /// </summary>
        void OnDisplayOptionsMarkerShownChanged()
        {
            if (ViewModel.IsDisplayOptionsMarkerShown)
            {
                if (displayOptionsMarker != null)
                {
                    return;
                }
                displayOptionsMarker = CreateDisplayOptionsMarker();
                Children.Add(displayOptionsMarker);
            }
            else
            {
                if (displayOptionsMarker == null)
                {
                    return;
                }
                Children.Remove(displayOptionsMarker);
                displayOptionsMarker = null;
            }
        }

        /// <summary>
        /// A null content removes the presenter entirely, and later non-null content creates a
        /// fresh one at the end of Children.
        /// </summary>
        void HandleContentChange(ViewModelBase content)
        {
            if (content != null)
            {
                if (contentPresenter == null)
                {
                    contentPresenter = new ContentPresenter();
                    Children.Add(contentPresenter);
                }
                contentPresenter.Content = content;
            }
            else
            {
                if (contentPresenter == null)
                {
                    return;
                }
                Children.Remove(contentPresenter);
                contentPresenter = null;
            }
        }

        void HandleSelection(bool isSelected)
        {
            if (isSelected)
            {
                if (!mouseEntered)
                {
                    AddFocusBorder();
                }
            }
            else
            {
                RemoveFocusBorder();
            }
        }

        /// <summary>
        /// Gaining focus swaps the filled overlay for the outline; losing focus removes the outline
        /// and restores the filled overlay if the cell is still selected.
        /// </summary>
        void HandleFocus(bool isSelected)
        {
            if (isSelected)
            {
                HandleMouseLeftButtonDownFocus();
            }
            else
            {
                HandleLoosingFocus();
                if (ViewModel.IsSelected)
                {
                    AddFocusBorder();
                }
            }
        }

        /// <summary>
        /// fillBackground is true for the selection overlay and false for the focus outline, which
        /// shows the content through it.
        /// </summary>
        Border CreateSelectionBorder(bool fillBackground)
        {
            var border = new Border
            {
                BorderThickness = ViewModel.SelectionBorderThickness,
                BorderBrush = (Brush)FindResource("Accent400"),
                Background = fillBackground ? (Brush)FindResource("SelectedCellBrush") : null,
                IsHitTestVisible = false
            };
            // The binding replaces the thickness set above and keeps it following
            // SelectionBorderThickness on the view model, writing back in two-way mode.
            border.SetBinding(Border.BorderThicknessProperty, new Binding
            {
                Path = new PropertyPath("SelectionBorderThickness"),
                Source = DataContext,
                Mode = BindingMode.TwoWay
            });
            // ZIndex 100 places the overlay above the background border and content, and
            // IsHitTestVisible false lets clicks reach the cell underneath.
            Panel.SetZIndex(border, 100);
            return border;
        }

        Rectangle CreateDisplayOptionsMarker()
        {
            // An 11 by 11 square aligned top-right; the margin of -5 on top and right pushes it
            // five units past the cell corner.
            var rectangle = new Rectangle
            {
                Width = 11.0,
                Height = 11.0,
                Margin = new Thickness(0, -5, -5, 0),
                Fill = (Brush)FindResource("Accent400"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };
            if (ViewModel.IsDisplayOptionsHidden)
            {
                rectangle.ToolTip = "Locked";
            }
            else
            {
                rectangle.ToolTip = new DataView.DisplayOptionsDescriptionView(ViewModel.DisplayOptions);
            }
            // Because the marker overhangs the cell, the cell's item container is raised to ZIndex
            // 1000 so the square draws over neighbouring cells.
            Panel.SetZIndex(this.FindParent<ItemsControl>().ItemContainerGenerator.ContainerFromItem(this.DataContext).Cast<UIElement>(), 1000);
            return rectangle;
        }

        void InitializeBackground()
        {
            // The border is dropped only when the background is "Transparent" or null and the
            // border thickness is default; either a colour or a custom thickness keeps it.
            if ((string.Equals(ViewModel.Background?.Value?.Background, "Transparent") ? true : (ViewModel?.Background?.Value?.Background == null)) && ViewModel.BorderThickness.IsDefault())
            {
                if (RootBorder == null)
                {
                    return;
                }
                if (Children.Contains(RootBorder))
                {
                    Children.Remove(RootBorder);
                }
                RootBorder = null;
                return;
            }
            RootBorder = (RootBorder ?? new Border());
            if (!Children.Contains(RootBorder))
            {
                // Inserting at the presenter's index puts the border before the content, so it
                // draws underneath; for example, with Children holding only the presenter at index
                // 0, the border goes in at 0 and the presenter moves to 1.
                var index = Children.Count;
                if (contentPresenter != null && Children.Contains(contentPresenter))
                {
                    index = Children.IndexOf(contentPresenter);
                }
                Children.Insert(index, RootBorder);
            }
            // The bindings resolve against the inherited DataContext, so later colour changes flow
            // in without calling this method again.
            RootBorder.SetBinding(Panel.BackgroundProperty, new Binding("Background.Value.Background"));
            RootBorder.SetBinding(Border.BorderBrushProperty, new Binding("Border.Value.BorderBrush")
            {
                Converter = borderColorConverter
            });
            // A default thickness still draws a thin 0.2 outline whenever a background colour
            // alone keeps the border.
            RootBorder.BorderThickness = (ViewModel.BorderThickness.IsDefault() ? new Thickness(0.2) : ViewModel.BorderThickness);
        }

        void AddFocusBorder()
        {
            // Skips adding when the filled overlay is already present or the focus outline is
            // showing, so the outline takes priority.
            if (mouseEntered)
            {
                return;
            }
            if (mouseLeftButtonDown)
            {
                return;
            }
            if (selectionBorder == null)
            {
                selectionBorder = CreateSelectionBorder(true);
            }
            Children.Add(selectionBorder);
            mouseEntered = true;
        }

        void RemoveFocusBorder()
        {
            if (!mouseEntered)
            {
                return;
            }
            // The overlay is discarded after removal, so the next AddFocusBorder builds a fresh
            // one with current resources and thickness.
            if (!Children.Contains(selectionBorder))
            {
                return;
            }
            Children.Remove(selectionBorder);
            mouseEntered = false;
            selectionBorder = null;
        }

        void HandleMouseLeftButtonDownFocus()
        {
            if (mouseLeftButtonDown)
            {
                return;
            }
            // Removing the filled overlay first keeps the two overlays from being shown together.
            RemoveFocusBorder();
            if (selectionBorder2 == null)
            {
                selectionBorder2 = CreateSelectionBorder(false);
            }
            Children.Add(selectionBorder2);
            mouseLeftButtonDown = true;
        }

        void HandleLoosingFocus()
        {
            if (!mouseLeftButtonDown)
            {
                return;
            }
            if (!Children.Contains(selectionBorder2))
            {
                return;
            }
            Children.Remove(selectionBorder2);
            mouseLeftButtonDown = false;
            selectionBorder2 = null;
        }

        void OnUnloaded(object _, RoutedEventArgs _1)
        {
            // Passing a new delegate still unsubscribes, because delegates with the same target
            // and method compare equal.
            ViewModel.PropertyChanged -= new PropertyChangedEventHandler(OnViewModelPropertyChanged);
            ViewModel.Background.ValueChanged -= OnBackgroundChanged;
        }

        void OnLoaded(object _, RoutedEventArgs _1)
        {
            // Loaded follows OnInitialized, which already subscribed; removing first keeps one
            // subscription on the first load and restores it when the cell is loaded again after
            // an unload.
            ViewModel.PropertyChanged -= new PropertyChangedEventHandler(OnViewModelPropertyChanged);
            ViewModel.PropertyChanged += new PropertyChangedEventHandler(OnViewModelPropertyChanged);
            ViewModel.Background.ValueChanged -= OnBackgroundChanged;
            ViewModel.Background.ValueChanged += OnBackgroundChanged;
        }
    }
}
