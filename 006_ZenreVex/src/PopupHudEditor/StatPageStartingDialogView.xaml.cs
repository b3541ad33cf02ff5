/*
 * Code-behind for a view that plays a staged reveal of a popup of add buttons whenever the view
 * becomes visible. On visibility, every popup element is made transparent and the root grid is
 * squeezed and pushed down. The grid then widens, slides up, fades in the close button and title,
 * and slides the five add buttons in one after another. While this runs, _blockPopup stops the add
 * button from toggling the popup. Each stage checks Popup.IsOpen and clears the flag early if the
 * popup has closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageStartingDialogView
    {
        public StatPageStartingDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Duration in milliseconds of each button's slide and fade, passed to AnimatePopupButton
        /// as its from argument.
        /// </summary>
        private const int _gap = 150;
        private const int _btnOffsetToTop = 100;
        /// <summary>
        /// True while the reveal sequence runs; AddButtonClick ignores clicks until it is cleared.
        /// </summary>
        private bool _blockPopup;
        private CreateTableCommandParameter _createTableCommandParameter;

        public CreateTableCommandParameter CreateTableCommandParameter
        {
            get { return _createTableCommandParameter; }
            set { _createTableCommandParameter = value; }
        }

        private void PopupIsOpenChanged(object s, EventArgs e) => HidePopup();

        /// <summary>
        /// Sets every popup element, including the popup itself, to one opacity; the default of 0
        /// hides them all.
        /// </summary>
        private void HidePopup(double opacity = 0)
        {
            ButtonAddTable.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddTabs.Opacity = opacity;
            ButtonAddPreflopDiagram.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddNotes.Opacity = opacity;
            Popup.Opacity = opacity;
            CreateTextBlock.Opacity = opacity;
            CloseButton.Opacity = opacity;
        }

        private void IsVisibleChanged(object s, EventArgs e)
        {
            if (IsVisible)
            {
                _blockPopup = true;
                HidePopup();
                // The popup container is shown again so the grid animation is visible while its
                // children stay transparent.
                Popup.Opacity = 1;
                var tMove = new TranslateTransform(0, RootBorder.ActualHeight - 20);
                var groupTransformation = new TransformGroup();
                // Centring the scale makes the grid widen from its middle, from half width to full
                // width.
                var scaleTransform = new ScaleTransform(.5, 1) {CenterX =  RootGrid.ActualWidth / 2};
                groupTransformation.Children.Add(tMove);
                groupTransformation.Children.Add(scaleTransform);
                RootGrid.RenderTransform = groupTransformation;
                // Only a target value is given, so ScaleX animates from its current 0.5 to 1 over
                // 75 ms.
                var doubleAnimation = new DoubleAnimation(1, TimeSpan.FromMilliseconds(75))
                {EasingFunction = new ExponentialEase() {EasingMode = EasingMode.EaseInOut}};
                doubleAnimation.Completed += (s2, e2) =>
                {
                    if (Popup.IsOpen)
                    {
                        var moveAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(150))
                            {EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut}};
                        moveAnimation.Completed += (s1, e1) =>
                        {
                            if (Popup.IsOpen)
                            {
                                // FillBehavior.Stop releases the property when the fade ends, so
                                // the callback sets the final opacity to 1, or to 0 if the popup
                                // closed meanwhile.
                                CloseButton.AnimateOpacity(1, 75, new ExponentialEase {EasingMode = EasingMode.EaseOut},
                                    FillBehavior.Stop, () => CloseButton.Opacity = Popup.IsOpen ? 1 : 0);
                                CreateTextBlock.AnimateOpacity(1, 75, new ExponentialEase {EasingMode = EasingMode.EaseOut},
                                    FillBehavior.Stop, () => CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0);
                                // Start times are staggered 100 ms apart (75, 175, 275, 375, 475);
                                // with a 150 ms duration, the last button settles 625 ms after the
                                // slide ends.
                                AnimatePopupButton(ButtonAddTable, _gap, 75);
                                AnimatePopupButton(ButtonAddTabs, _gap, 175);
                                AnimatePopupButton(ButtonAddPreflopDiagram, _gap, 275);
                                AnimatePopupButton(ButtonAddHands, _gap, 375);
                                // The flag is cleared only when the last button's fade finishes.
                                AnimatePopupButton(ButtonAddNotes, _gap, 475).Completed += (s3, e3) => _blockPopup = false;
                            }
                            else _blockPopup = false;
                        };
                        tMove.BeginAnimation(TranslateTransform.YProperty, moveAnimation);
                    }
                    else _blockPopup = false;
                };
                scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, doubleAnimation);
            }
        }

        /// <summary>
        /// Replaces the element's render transform, slides it in from -60 to 0 on X and fades it
        /// from 0 to 1, both after beginTime. It returns the fade so callers can attach to its
        /// completion.
        /// </summary>
        private DoubleAnimation AnimatePopupButton(UIElement el, int from, int beginTime)
        {
            var tMove = new TranslateTransform();
            el.RenderTransform = tMove;
            var ion = new DoubleAnimation(-60, 0, TimeSpan.FromMilliseconds(from))
            {
                BeginTime = TimeSpan.FromMilliseconds(beginTime),
                EasingFunction = new ExponentialEase() {EasingMode = EasingMode.EaseOut}
            };
            tMove.BeginAnimation(TranslateTransform.XProperty, ion);
            var opacityAnimation = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(from), FillBehavior.Stop) {BeginTime = TimeSpan.FromMilliseconds(beginTime)};
            // The fade stops holding the value, so this sets the final opacity from whether the
            // popup is still open.
            opacityAnimation.Completed += (s, e) => el.Opacity = Popup.IsOpen ? 1 : 0;
            el.BeginAnimation(UIElement.OpacityProperty, opacityAnimation);
            return opacityAnimation;
        }

        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            // Clicks during the reveal are dropped, so the popup can't be toggled mid-animation.
            if (!_blockPopup)
            {
                Popup.IsOpen = !Popup.IsOpen;
            }
        }
        
        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void ButtonAddNotes_OnClick(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }
    }
}
