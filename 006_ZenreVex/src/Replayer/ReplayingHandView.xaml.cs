/*
 * Code-behind for the replayer hand view. Once a ReplayerHandViewModel becomes the DataContext, it
 * listens to the view model's street events and slides board cards in or out. It also stores the
 * control's width in the replayer config when the size changes. Board cards are reached through
 * the items control's generated containers.
 */
namespace ZenreVex.Replayer
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using global::Common;
    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.Poker;

    public partial class ReplayingHandView
    {
        public ReplayingHandView()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Handlers are attached on each DataContext change that leaves a non-null view model.
            if (e.Property.Name == nameof(DataContext) && ViewModel != null)
            {
                ViewModel.StreetCardsAnimated += OnStreetCardsAnimated;
                ViewModel.StreetCardsBackAnimated += OnStreetCardsBackAnimated;
            }
        }

        public ReplayerHandViewModel ViewModel => (ReplayerHandViewModel) DataContext;

        private void OnStreetCardsAnimated(Streets street)
        {
            try
            {
                /*
                 * Hide current street's cards, so we can animate their coming in view:
                 */
                if (street != Streets.Flop)
                {
                    // The street's numeric value minus one is used as the slot of its single board
                    // card. A missing container ends the animation.
                    var streetCard = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1)
                        .Cast<UIElement>();

                    if (streetCard == null)
                        return;

                    streetCard.Opacity = 0;

                    streetCard.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75, 0, 0, 0, EasingMode.EaseOut,
                        EasingMode.EaseOut, 1);
                }
                else
                {
                    // Each flop card's offset is 0.75 card width times its index: 0 for the first,
                    // -0.75 for the second and -1.5 widths for the third, so the cards spread out
                    // from the first slot.
                    for (var i = 0; i < 3; i++)
                    {
                        var flopCard = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i)
                            .Cast<UIElement>();

                        if (flopCard == null)
                            continue;

                        flopCard.Opacity = 0;

                        flopCard.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75 * i, 0, 0, 0,
                            EasingMode.EaseOut, EasingMode.EaseOut, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogSessions.Replayer.LogException("in ReplayingHandView.OnStreetCardsAnimated", ex);
            }
        }

        private void OnStreetCardsBackAnimated(Streets street)
        {
            if (street == Streets.Flop)
            {
                // The slide-back callback is attached to all three flop cards, so BoardCards is
                // set to null as each animation completes.
                for (var i = 0; i < 3; i++)
                {
                    var flopCard = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i)
                        .Cast<UIElement>();

                    flopCard.AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75 * i, 0, EasingMode.EaseOut,
                       EasingMode.EaseOut, 0, () =>
                        {
                            //only after animation is done, then change property state
                            ViewModel.BoardCards = null;
                        }, 200, true, 0, 50);
                }

                return;
            }

            var streetCard = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1)
                .Cast<UIElement>();

            if (streetCard == null)
                return;

            // After the card slides back, the board is cut to the cards before this street, so a
            // street value of 4 keeps three cards.
            streetCard.AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75, 0, EasingMode.EaseOut,
                EasingMode.EaseOut, 0, () =>
                {
                //only after animation is done, then change property state
                ViewModel.BoardCards = ViewModel.BoardCards.Take((int)street - 1).ToList();
                }, 200, true, 0, 50);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var viewModel = ViewModel;

            // Size is stored only once the root grid has a positive width and a view model exists.
            // IsMini picks the mini or full width setting.
            if (ReplayerHandViewRootGrid != null && ReplayerHandViewRootGrid.ActualWidth > 0 && viewModel != null)
            {
                if (viewModel.IsMini)
                    ConfigReplayer.I.MiniReplayerWidth = ActualWidth;
                else
                    ConfigReplayer.I.ReplayerWidth = ActualWidth;

                // The config is saved on every qualifying resize, before the view model receives
                // the new size.
                ConfigReplayer.I.Save();
                viewModel.ReplayerSize = new Size(ActualWidth, ActualHeight);
            }
        }
    }
}
