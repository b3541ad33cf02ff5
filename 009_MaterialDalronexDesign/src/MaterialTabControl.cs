/*
 * Draws a rectangle marker beside the selected tab of a WPF tab control and animates it to each
 * newly selected tab's layout slot. When the selection changes, it also slides and fades the
 * content area, and it grows tabs that appear after load from zero width or height.
 * OnApplyTemplate caches the marker, Loaded hooks SelectionChanged and places the marker, and
 * PrepareContainerForItemOverride defers the first placement until the selected container is laid
 * out. OnSelectionChanged holds back the base call, and with it the SelectionChanged event that
 * drives the marker, until the content has faded out. MoveItem raises _isMovingItem so the
 * SelectionChanged handler skips the tab-growth animation for a re-inserted tab.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MaterialDalronexDesign {
    public class MaterialTabControl : TabControl, IMaterialItemsControl {

        /// <summary>
        /// Duration of the marker's margin and size animations, in milliseconds; the default
        /// registered in the static constructor is 300.
        /// </summary>
        public static readonly DependencyProperty SelectionSwitchAnimDurationMsProperty;
        public static readonly DependencyProperty SelectionMarkerBrushProperty;
        /// <summary>
        /// When false, OnSelectionChanged calls the base at once and the content neither slides nor
        /// fades.
        /// </summary>
        public static readonly DependencyProperty IsContentSwitchAnimatedProperty;
        public static readonly DependencyProperty HeaderBackgroundBrushProperty;
        public static readonly DependencyProperty ContentBackgroundBrushProperty;
        public static readonly DependencyProperty HeaderSeparatorBrushProperty;
        public static readonly DependencyProperty HeaderCornerRadiusProperty;

        public static readonly DependencyProperty SelectionMarkerSizeProperty;
        public static readonly DependencyProperty EnableTabCreationAnimationProperty;


        #region Properties

        /// <summary>
        /// When false, animateTab returns null and newly loaded tabs appear at full size.
        /// </summary>
        public bool EnableTabCreationAnimation {
            get { return (bool) GetValue(EnableTabCreationAnimationProperty); }
            set { SetValue(EnableTabCreationAnimationProperty, value); }
        }


        public double SelectionMarkerSize {
            get { return (double) GetValue(SelectionMarkerSizeProperty); }
            set { SetValue(SelectionMarkerSizeProperty, value); }
        }

        public int SelectionSwitchAnimDurationMs {
            get { return (int) GetValue(SelectionSwitchAnimDurationMsProperty); }
            set { SetValue(SelectionSwitchAnimDurationMsProperty, value); }
        }

        public Brush SelectionMarkerBrush {
            get { return (Brush) GetValue(SelectionMarkerBrushProperty); }
            set { SetValue(SelectionMarkerBrushProperty, value); }
        }

        public bool IsContentSwitchAnimated {
            get { return (bool) GetValue(IsContentSwitchAnimatedProperty); }
            set { SetValue(IsContentSwitchAnimatedProperty, value); }
        }

        public Brush HeaderBackgroundBrush {
            get { return (Brush) GetValue(HeaderBackgroundBrushProperty); }
            set { SetValue(HeaderBackgroundBrushProperty, value); }
        }

        public Brush ContentBackgroundBrush {
            get { return (Brush) GetValue(ContentBackgroundBrushProperty); }
            set { SetValue(ContentBackgroundBrushProperty, value); }
        }

        public Brush HeaderSeparatorBrush {
            get { return (Brush) GetValue(HeaderSeparatorBrushProperty); }
            set { SetValue(HeaderSeparatorBrushProperty, value); }
        }

        public Thickness HeaderCornerRadius {
            get { return (Thickness) GetValue(HeaderCornerRadiusProperty); }
            set { SetValue(HeaderCornerRadiusProperty, value); }
        }

        #endregion


        /// <summary>
        /// SelectionChanged is hooked only once the control has loaded, so the marker is not
        /// animated before the template and layout exist.
        /// </summary>
        protected override void OnInitialized(EventArgs e) {
            base.OnInitialized(e);
            Loaded += MaterialTabControl_Loaded;

        }

        void MaterialTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            SelectionChanged += MaterialTabControl_SelectionChanged;
            UpdateSelectionMarker();
        }


        /// <summary>
        /// The marker is positioned purely through Margin.Left or Margin.Top, so its alignment is
        /// pinned to the strip's start; for Dock.Right the template's alignment is left as is.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            selectionMarker = GetTemplateChild("PART_SelectionMarker") as Rectangle;

            if (selectionMarker == null) return;


            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom) {
                selectionMarker.HorizontalAlignment = HorizontalAlignment.Left;
            }
            else if (TabStripPlacement == Dock.Left) {
                selectionMarker.VerticalAlignment = VerticalAlignment.Top;
            }
        }

        #region Animation Logic

        /// <summary>
        /// The selected container has no layout slot until it loads, so marker placement waits for
        /// its Loaded event.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            base.PrepareContainerForItemOverride(element, item);

 

            // We need actualsize and position of tab item, before we can move the selection marker to it.
            if (!Equals(item, SelectedItem)) return;
            GetSelectedTabItem().Loaded += Item_Loaded;

        }


        /// <summary>
        /// Unsubscribing makes this a one-time placement; later moves go through
        /// AnimateSelectionMarker.
        /// </summary>
        void Item_Loaded(object sender, RoutedEventArgs e) {
            UpdateSelectionMarker();
            (sender as FrameworkElement).Loaded -= Item_Loaded;
        }


        

        
        private ContentPresenter _getSelectedContentHost() {
            return GetTemplateChild("PART_SelectedContentHost") as ContentPresenter;
        }

        /// <summary>
        /// Set only in OnApplyTemplate; null when the template has no PART_SelectionMarker, in
        /// which case most marker methods return early.
        /// </summary>
        private Rectangle selectionMarker;
        /// <summary>
        /// Used as the slide-in duration after the content switch, twice the 75 ms fade-out.
        /// </summary>
        private const int CONTENT_SWITCH_ANIM_DELAY_IN_MS = 150;
        /// <summary>
        /// Starts at 0 and becomes -1 after the selection is cleared, which makes the next change
        /// skip the content animation because there is nothing to fade out.
        /// </summary>
        private int _prevSelectedIndex;
        /// <summary>
        /// True only while MoveItem runs; read through GetIsMovingItem by the SelectionChanged
        /// handler.
        /// </summary>
        private bool _isMovingItem;


        /// <summary>
        /// The base call, which swaps the displayed content and raises SelectionChanged, is delayed
        /// until the 75 ms fade-out ends. Example: going from index 1 to index 3 gives 1 - 3 &lt;
        /// 0, so shiftXByTabs = 50. The old content slides from 0 to -50 while fading 1→0, then the
        /// new content slides from 100 to 0 over 150 ms while fading 0→1. Moving to a higher index
        /// therefore brings content in from the right.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Before load, with animation off, or coming from no selection, the switch happens
            // immediately.
            if (!IsLoaded || !IsContentSwitchAnimated || _prevSelectedIndex == -1)
            {
                base.OnSelectionChanged(e);
                _prevSelectedIndex = SelectedIndex;
                return;
            }
            
            // content switch animation
            
            if(SelectedIndex == -1)
            {
                // A cleared selection has no new content to slide in, so only the index is
                // recorded.
                base.OnSelectionChanged(e);
                _prevSelectedIndex = SelectedIndex;
                return;
            }

            // calc shiftXByTabs
            int shiftXByTabs = _prevSelectedIndex - SelectedIndex < 0 ? 50 : -50;

            // content animation: fade out with content transition
            var contentHost = _getSelectedContentHost();
            contentHost.AnimateOpacity(75, 1, 0, new ExponentialEase() { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd);
            AnimateTranslation(contentHost, 0, -shiftXByTabs, () =>
            {
                base.OnSelectionChanged(e);
                AnimateTranslation(contentHost, 2 * shiftXByTabs, 0, millis: CONTENT_SWITCH_ANIM_DELAY_IN_MS, easingMode: EasingMode.EaseOut);
                contentHost.AnimateOpacity(150, 0, 1, new ExponentialEase() { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd);
            }, 75, EasingMode.EaseOut);
            
            // Recorded right away, before the delayed base call runs, so a further change during
            // the fade compares against this new index.
            _prevSelectedIndex = SelectedIndex;
        }
        
        /// <summary>
        /// Jumps the marker to the selected tab's slot without animation; only Top, Bottom and Left
        /// placements are handled here.
        /// </summary>
        private void UpdateSelectionMarker()
        {
            var selectedItem = SelectedItem;

            if (selectedItem == null || selectionMarker == null)
                return;

            var selectedTabItem = GetSelectedTabItem();
            if (selectedTabItem == null)
                return;


            // The slot is the rectangle the tab's parent panel allotted to it, in that panel's
            // coordinates, so it is valid only after the tab has been arranged.
            var bounds = System.Windows.Controls.Primitives.LayoutInformation.GetLayoutSlot(selectedTabItem);


            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                selectionMarker.Margin = new System.Windows.Thickness(bounds.Left, 0, 0, 0);
                selectionMarker.Width = bounds.Width;
            }
            else if (TabStripPlacement == Dock.Left)
            {
                selectionMarker.Margin = new System.Windows.Thickness(0, bounds.Top, 0, 0);
                selectionMarker.Height = bounds.Height;
            }
        }

        /// <summary>
        /// A container that is not loaded yet is a tab that has just been created. Outside a move,
        /// it is grown by animateTab and the marker follows when the growth completes. If
        /// animateTab returns null, because the animation is disabled or the placement is Right,
        /// the marker moves as soon as the tab loads. During MoveItem, the tab only triggers the
        /// marker animation on load. An already loaded tab animates the marker immediately.
        /// </summary>
        private void MaterialTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionMarker == null || SelectedItem == null)
                return;

            var selectedTabItem = GetSelectedTabItem();

            if (selectedTabItem == null)
                return;

            if (!selectedTabItem.IsLoaded)
            {
                selectedTabItem.LayoutTransform = new TranslateTransform(-150, 0);
                if (!this.GetIsMovingItem())
                {
                    selectedTabItem.Loaded += (s, e1) =>
                    {
                        if (animateTab(selectedTabItem, () => AnimateSelectionMarker()) == null)
                            AnimateSelectionMarker();
                    };
                }
                else
                {
                    selectedTabItem.Loaded += selectedTabItem_Loaded;
                }
            }
            else
            {
                AnimateSelectionMarker();
            }
        }

        private void selectedTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            AnimateSelectionMarker();
        }

        /// <summary>
        /// A default(Rect) argument means the slot is looked up from the selected container, so a
        /// real slot of exactly 0,0,0,0 is treated as no argument. MoveItem passes the final slot
        /// because the re-inserted container may not be arranged yet. Any exception thrown inside
        /// is swallowed and leaves the marker where it was.
        /// </summary>
        public void AnimateSelectionMarker(Rect bounds = default(Rect))
        {
            try
            {
                bounds = bounds != default(Rect) ? bounds : LayoutInformation.GetLayoutSlot(GetSelectedTabItem());

                if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
                {
                    // FillBehavior.Stop drops the animated margin at the end, so the Completed
                    // handler writes it as a local value; later direct margin writes such as
                    // ShiftSelectionMarker then take effect.
                    var animation = new ThicknessAnimation()
                    {
                        To = new Thickness(bounds.Left, 0, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };

                    animation.Completed += (s, e) =>
                        {
                            selectionMarker.Margin = new Thickness(bounds.Left, 0, 0, 0);
                        };

                    // Unlike the margin animation, this keeps the default HoldEnd fill, so the
                    // final width stays held by the animation.
                    var widthAnimation = new DoubleAnimation()
                    {
                        To = bounds.Width,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut }
                    };

                    // An Auto (NaN) width has no value to animate from, so the start is given as
                    // 0.
                    if (double.IsNaN(selectionMarker.Width))
                        widthAnimation.From = 0;

                    selectionMarker.BeginAnimation(FrameworkElement.MarginProperty, animation);

                    if (!double.IsNaN(bounds.Width) && !double.IsNaN(selectionMarker.Width))
                        selectionMarker.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);
                }
                else
                {
                    // Covers both Left and Right placements, animating the top offset and height
                    // instead.
                    var animation = new ThicknessAnimation()
                    {
                        To = new Thickness(0, bounds.Top, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };

                    animation.Completed += (s, e) =>
                        {
                            selectionMarker.Margin = new Thickness(0, bounds.Top, 0, 0);
                        };

                    var heightAnimation = new DoubleAnimation()
                    {
                        To = bounds.Height,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut }
                    };

                    if (double.IsNaN(selectionMarker.Height))
                        heightAnimation.From = 0;

                    selectionMarker.BeginAnimation(FrameworkElement.MarginProperty, animation);

                    if (!double.IsNaN(bounds.Height) && !double.IsNaN(selectionMarker.Height))
                        selectionMarker.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// A fresh TranslateTransform replaces the element's RenderTransform on each call, which
        /// discards any transform and running animation from a previous call. A millis value of 0
        /// means 150 ms.
        /// </summary>
        private void AnimateTranslation(UIElement element, double fromX, double toX, Action onCompleted = null, int millis = 0, EasingMode easingMode = EasingMode.EaseInOut) {
            var transform = new TranslateTransform(fromX, 0);
            element.RenderTransform = transform;

            var animation = new DoubleAnimation(toX, TimeSpan.FromMilliseconds(millis != 0 ? millis : 150)) {
                EasingFunction = new ExponentialEase { EasingMode = easingMode }
            };

            if (onCompleted != null)
                animation.Completed += (s, e) => onCompleted();

            transform.BeginAnimation(TranslateTransform.XProperty, animation);
        }
        #endregion


        #region Tab Create-Remove Animation

        /// <summary>
        /// Returns null when growth is disabled or when the placement is Right, so the caller knows
        /// it must move the marker itself. Otherwise, MaxWidth (or MaxHeight for Left) animates
        /// from 0 to the tab's current ActualWidth or ActualHeight over 300 ms. When it stops, the
        /// limit is released to infinity so the tab can size freely, and the completion action
        /// runs.
        /// </summary>
        private AnimationTimeline animateTab(TabItem tabItem, Action onCompletedAction = null) {
            if (!EnableTabCreationAnimation)
                return null;

            // Replaces any RenderTransform the tab had with an identity translation.
            tabItem.RenderTransform = new TranslateTransform();
            DoubleAnimation animation = null;

            if (TabStripPlacement == Dock.Bottom || TabStripPlacement == Dock.Top) {
                animation = new DoubleAnimation() {
                    From = 0,
                    To = tabItem.ActualWidth,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };

                animation.Completed += delegate {
                    tabItem.MaxWidth = double.PositiveInfinity;
                    if (onCompletedAction != null)
                        onCompletedAction();
                };

                tabItem.BeginAnimation(FrameworkElement.MaxWidthProperty, animation);
            }
            else if (TabStripPlacement == Dock.Left) {
                animation = new DoubleAnimation() {
                    From = 0,
                    To = tabItem.ActualHeight,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };

                animation.Completed += delegate {
                    tabItem.MaxHeight = double.PositiveInfinity;
                    if (onCompletedAction != null)
                        onCompletedAction();
                };

                tabItem.BeginAnimation(FrameworkElement.MaxHeightProperty, animation);
            }

            return animation;

        }

        #endregion

        /// <summary>
        /// Registers every dependency property with its default: 300 ms, a light gray marker,
        /// content animation on, null brushes, a zero Thickness, a marker size of 4 and tab growth
        /// on.
        /// </summary>
        static MaterialTabControl() {
            SelectionSwitchAnimDurationMsProperty = DependencyProperty.Register("SelectionSwitchAnimDurationMs", typeof(int), typeof(MaterialTabControl), new PropertyMetadata(300));
            SelectionMarkerBrushProperty = DependencyProperty.Register("SelectionMarkerBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(Brushes.LightGray));
            IsContentSwitchAnimatedProperty = DependencyProperty.Register("IsContentSwitchAnimated", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));
            HeaderBackgroundBrushProperty = DependencyProperty.Register("HeaderBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
            ContentBackgroundBrushProperty = DependencyProperty.Register("ContentBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
            HeaderSeparatorBrushProperty = DependencyProperty.Register("HeaderSeparatorBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
            HeaderCornerRadiusProperty = DependencyProperty.Register("HeaderCornerRadius", typeof(Thickness), typeof(MaterialTabControl), new PropertyMetadata(default(Thickness)));
            
            SelectionMarkerSizeProperty = DependencyProperty.Register("SelectionMarkerSize", typeof(double), typeof(MaterialTabControl), new PropertyMetadata(4d));      
            EnableTabCreationAnimationProperty = DependencyProperty.Register("EnableTabCreationAnimation", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));
        }


        #region IMaterialItemsControl Implementation

        /// <summary>
        /// Returns null when nothing is selected or when no container has been generated for the
        /// selected item yet.
        /// </summary>
        public TabItem GetSelectedTabItem() {
            return ItemContainerGenerator.ContainerFromItem(SelectedItem) as TabItem;
        }

        /// <summary>
        /// toIndex is applied after the removal. For example, with four items, moving 0 to 3
        /// removes the first item and then inserts it at index 3 of the remaining three, which is
        /// the end.
        /// </summary>
        public void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds) {
            this._isMovingItem = true;
            // Items bound through ItemsSource are moved in the bound list, others in Items.
            var items = this.ItemsSource as System.Collections.IList ?? this.Items;
            var item = items[fromIndex];
            var wasSelected = Equals(item, this.SelectedItem);
            items.RemoveAt(fromIndex);
            items.Insert(toIndex, item);
            // Removing the selected item selects another tab, so the moved one is selected again
            // and the marker goes to the slot it lands in.
            if (wasSelected) {
                this.SelectedItem = item;
                this.AnimateSelectionMarker(finalSlotBounds);
            }
            this._isMovingItem = false;
        }

        private bool GetIsMovingItem() {
            return this._isMovingItem;
        }

        /// <summary>
        /// Offsets the marker's current local margin and resets Right and Bottom to zero; while a
        /// margin animation is running, the animated value still wins. Requires the marker template
        /// part to exist.
        /// </summary>
        public void ShiftSelectionMarker(double dx, double dy) {
            this.selectionMarker.Margin = new Thickness(this.selectionMarker.Margin.Left + dx, this.selectionMarker.Margin.Top + dy, 0, 0);
        }

        /// <summary>
        /// Sets the marker's offset directly in the strip's coordinates; like ShiftSelectionMarker,
        /// it needs PART_SelectionMarker to have been found.
        /// </summary>
        public void SetSelectionMarkerMargin(double left, double top) {
            this.selectionMarker.Margin = new Thickness(left, top, 0, 0);
        }
        #endregion
    }
}
