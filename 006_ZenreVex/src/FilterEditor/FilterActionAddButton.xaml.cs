/*
 * Drives a popup of ten add buttons with an opening animation. When the pointer leaves RootBorder,
 * RootGrid is shifted down and squeezed to half width, then stretched back and slid up, and
 * ShowButtons fades in the close button, the text and the buttons one after another. The clicking
 * flag is set at the start of that chain and cleared at its end, or earlier if the popup closes.
 * OnAddButtonClick ignores clicks while the flag is set. Each stage checks Popup.IsOpen before
 * going on, so closing the popup midway stops the chain.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZenreVex.FilterEditor
{
    public partial class FilterActionAddButton
    {
        public FilterActionAddButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Duration of the RootGrid slide-up and of each add button's fade and rise.
        /// </summary>
        const int ButtonAnimationTimeMs = 100;
        /// <summary>
        /// Duration of the width stretch and of the close button and text fades.
        /// </summary>
        const int BackAnimationTimeMs = 50;

        /// <summary>
        /// True while the opening chain runs; OnAddButtonClick does nothing while it is set.
        /// </summary>
        bool clicking = false;

        private void OnRootBorderLoaded(object sender, EventArgs e)
        {
            // Everything starts invisible until the opening chain runs.
            SetOpacity(0);
        }

        private void SetOpacity(double opacity)
        {
            Popup.Opacity = opacity;
            CreateTextBlock.Opacity = opacity;
            CloseButton.Opacity = opacity;
            // AddButtonsGrid children get zero whatever the argument; only ButtonsAnimation makes
            // them visible again.
            foreach (var btn in AddButtonsGrid.Children)
                (btn as UIElement).Opacity = 0;
        }

        private void OnRootBorderMouseLeave(object sender, EventArgs e)
        {
            clicking = true;

            SetOpacity(0);

            // Only the popup itself returns to full opacity; its text, close button and add
            // buttons stay at zero until ShowButtons.
            Popup.Opacity = 1;

            // RootGrid starts lower by the border height less 20: with an ActualHeight of 60 it
            // begins 40 units down and later slides to 0.
            var translateMove = new TranslateTransform(0, RootBorder.ActualHeight - 20);

            var tg = new TransformGroup();
            tg.Children.Add(translateMove);

            // Half width, centred on the grid, so it grows outwards evenly on its way to scale 1.
            var scale = new ScaleTransform(0.5, 1) { CenterX = RootGrid.ActualWidth / 2 };
            tg.Children.Add(scale);

            RootGrid.RenderTransform = tg;

            var animationScale = new DoubleAnimation(1, TimeSpan.FromMilliseconds(BackAnimationTimeMs));
            animationScale.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut };
            animationScale.Completed += delegate
            {
                // The popup closed during the stretch, so the chain stops and clicking is released
                // so the button works again.
                if (!Popup.IsOpen)
                {
                    clicking = false;
                    return;
                }

                var animationMove = new DoubleAnimation(0, TimeSpan.FromMilliseconds(ButtonAnimationTimeMs));
                animationMove.EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut };
                animationMove.Completed += delegate { ShowButtons(); };

                translateMove.BeginAnimation(TranslateTransform.YProperty, animationMove);
            };

            scale.BeginAnimation(ScaleTransform.ScaleXProperty, animationScale);
        }

        private void ShowButtons()
        {
            if (!Popup.IsOpen)
            {
                clicking = false;
                return;
            }

            CloseButton.AnimateOpacity(1, BackAnimationTimeMs, new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                                       FillBehavior.Stop, () => CloseButton.Opacity = Popup.IsOpen ? 1 : 0, 0);
            CreateTextBlock.AnimateOpacity(1, BackAnimationTimeMs, new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                                           FillBehavior.Stop, () => CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0, 0);

            ButtonsAnimation(AddButton1, ButtonAnimationTimeMs, 50);
            ButtonsAnimation(AddButton2, ButtonAnimationTimeMs, 100);
            ButtonsAnimation(AddButton3, ButtonAnimationTimeMs, 150);
            ButtonsAnimation(AddButton4, ButtonAnimationTimeMs, 200);
            ButtonsAnimation(AddButton5, ButtonAnimationTimeMs, 250);
            ButtonsAnimation(AddButton6, ButtonAnimationTimeMs, 300);
            ButtonsAnimation(AddButton7, ButtonAnimationTimeMs, 350);
            ButtonsAnimation(AddButton8, ButtonAnimationTimeMs, 400);
            ButtonsAnimation(AddButton9, ButtonAnimationTimeMs, 450);

            // Delays run from 50 to 500 ms in 50 ms steps with 100 ms each, so the last button
            // finishes 600 ms after this starts; only then is clicking cleared.
            var lastAnimation = ButtonsAnimation(AddButton10, ButtonAnimationTimeMs, 500);
            lastAnimation.Completed += delegate { clicking = false; };
        }

        private DoubleAnimation ButtonsAnimation(System.Windows.UIElement el, int buttonAnimationTimeMs, int animationDelayMs)
        {
            // A new transform each time, so every opening starts the rise from 0.
            var tt = new TranslateTransform();
            el.RenderTransform = tt;

            // Moves the element 20 units up from its place.
            DoubleAnimation yAnimation = new DoubleAnimation(0, -20, TimeSpan.FromMilliseconds(buttonAnimationTimeMs));

            yAnimation.BeginTime = TimeSpan.FromMilliseconds(animationDelayMs);

            yAnimation.EasingFunction = new ExponentialEase()
            {
                EasingMode = EasingMode.EaseOut,
            };

            tt.BeginAnimation(TranslateTransform.YProperty, yAnimation);

            // FillBehavior.Stop drops the animated value at the end, so the Completed handler sets
            // the lasting opacity: 1 if the popup is still open, 0 if it closed meanwhile.
            DoubleAnimation opacityAnimation = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(buttonAnimationTimeMs),
                                                                          FillBehavior.Stop);
            opacityAnimation.Completed += delegate
            {
                el.Opacity = Popup.IsOpen ? 1 : 0;
            };

            opacityAnimation.BeginTime = TimeSpan.FromMilliseconds(animationDelayMs);
            yAnimation.EasingFunction = new ExponentialEase()
            {
                EasingMode = EasingMode.EaseOut,
            };

            el.BeginAnimation(UIElement.OpacityProperty, opacityAnimation);
            // Returned so the caller can hook the end of the fade.
            return opacityAnimation;
        }

        private void OnAddButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toggles the popup; clicks during the opening chain are dropped.
            if (!clicking)
                Popup.IsOpen = !Popup.IsOpen;
        }

        private void OnCloseButtonMousePressed(object sender, System.Windows.RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void OnCloseClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }
    }
}
