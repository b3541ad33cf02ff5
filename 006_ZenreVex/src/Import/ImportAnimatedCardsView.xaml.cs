/*
 * Plays a stacked-card animation in response to four import-progress events raised by the
 * ImportViewModel set as DataContext. Most steps append fresh Image children to RootGrid: a shadow
 * from the Shadow getter and, per card, an image plus a shadow image sharing one
 * TranslateTransform that starts one border-height above its resting place. Those transforms are
 * then eased with exponential DoubleAnimations on Y (AnimateTo) and X (AnimateTo2). Later steps
 * find earlier images by their position in RootGrid.Children, so the fixed indices depend on the
 * exact order of adds since the last Clear.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Common;
// ReSharper disable All

namespace ZenreVex.Import
{
	/// <summary>
	/// Interaction logic for ImportAnimatedCardsView.xaml
	/// </summary>
	public partial class ImportAnimatedCardsView : UserControl
	{
		/// <summary>
		/// Base animation length in milliseconds; two-phase steps use _timeMs / 2, an integer
		/// division, so 1000 and 1001 both give 500.
		/// </summary>
		private int _timeMs;

		/// <summary>
		/// The cards start above the enclosing border (by its height) and fall in once loaded.
		/// </summary>
		public ImportAnimatedCardsView()
		{
			InitializeComponent();
			Loaded += OnLoaded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ImportViewModel model = (ImportViewModel)DataContext;

			// Handlers are attached before the empty-database check, so later import events are
			// still handled when the opening animation is skipped.
			model.FirstLightImportStarted += OnFirstLightImportStarted;
			model.NotFirstLightImportStarted += OnLightImportStarted;
			model.BuildStatsAfterLightImportStarted += OnBuildStatsAfterLightImportStarted;
			model.BuildStatsWithoutLightImportStarted += OnBuildStatsStarted;
			if (!model.IsDatabaseEmpty)
			{
				return;
			}
			// Children are appended in this order: shadow, card3, Card3_shadow, card2,
			// Card2_shadow, card1, Card1_shadow; the fixed indices used later count from this
			// order.
			Image shadow = Shadow;
			TranslateTransform cardHhTransform = CreateCardState(3);
			TranslateTransform transform2 = CreateCardState(2);
			TranslateTransform transform1 = CreateCardState(1);

            // Only card1's drop has a callback; all three drops share one duration, and afterwards
            // card1 fans to (-50, -160) and card2 to (-25, -80), each step 25 left and 80 up,
            // while card3 stays put.
            AnimateTo(0, transform1, EasingMode.EaseOut, _timeMs, () =>
			{
				AnimateTo(-160, transform1, EasingMode.EaseInOut, _timeMs / 2);
				AnimateTo2(-50, transform1, EasingMode.EaseInOut, _timeMs / 2);
				AnimateTo(-80, transform2, EasingMode.EaseInOut, _timeMs / 2);
				AnimateTo2(-25, transform2, EasingMode.EaseInOut, _timeMs / 2);
				// With the grid otherwise empty, index 2 is Card3_shadow and index 4 is
				// Card2_shadow.
				GetShadowImage(2).AnimateOpacity(1, _timeMs / 2, new ExponentialEase { EasingMode = EasingMode.EaseInOut },
					FillBehavior.HoldEnd, null, 0);
				GetShadowImage(4).AnimateOpacity(1, _timeMs / 2, new ExponentialEase { EasingMode = EasingMode.EaseInOut },
					FillBehavior.HoldEnd, null, 0);
			});

            AnimateTo(0, transform2, EasingMode.EaseOut, _timeMs);

            AnimateTo(0, cardHhTransform, EasingMode.EaseOut, _timeMs);

            shadow.Opacity = 0;
			shadow.AnimateOpacity(1, _timeMs / 2, null, FillBehavior.HoldEnd, null, _timeMs / 2);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnimateTo(double to, TranslateTransform transform, EasingMode mode, int duration, Action onCompleted = null)
		{
			// Only To is set, so the animation starts from the current Y; BeginAnimation replaces
			// any animation already running on Y, letting a new step take over a card mid-move.
			DoubleAnimation animation = new DoubleAnimation(to, TimeSpan.FromMilliseconds(duration))
			{
				EasingFunction = new ExponentialEase {EasingMode = mode}
			};
			if (onCompleted != null)
            {
                animation.Completed += (s, e) => onCompleted();
            }

            transform.BeginAnimation(TranslateTransform.YProperty, animation);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AnimateTo2(double to, TranslateTransform transform, EasingMode mode, int duration, Action onCompleted = null)
		{
			DoubleAnimation animation = new DoubleAnimation(to, TimeSpan.FromMilliseconds(duration))
			{
				EasingFunction = new ExponentialEase { EasingMode = mode }
			};
			if (onCompleted != null){
				animation.Completed += (s, e) => onCompleted();
			}

            // Same as AnimateTo but on X; the two are paired when a card moves on both axes.
            transform.BeginAnimation(TranslateTransform.XProperty, animation);
		}

        public void OnFirstLightImportStarted()
		{
			// previous animation
			TranslateTransform t1 = GetCardPosition(5);
			// In the layout from OnLoaded, index 5 is card1 and 3 is card2; both return to (0, 0),
			// closing the fan.
			TranslateTransform t2 = GetCardPosition(3);

			AnimateTo2(0, t1, EasingMode.EaseInOut, _timeMs, ShowLightImportCard);
			AnimateTo2(0, t2, EasingMode.EaseInOut, _timeMs);
			AnimateTo(0, t1, EasingMode.EaseInOut, _timeMs);
			AnimateTo(0, t2, EasingMode.EaseInOut, _timeMs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowLightImportCard()
		{
			// Appends card4 at index 7 and Card4_shadow at 8 after OnLoaded's seven children;
			// index 6 is Card1_shadow.
			TranslateTransform cardHhTransform = CreateCardState(4);
			GetShadowImage(6).AnimateOpacity(1, _timeMs, new ExponentialEase { EasingMode = EasingMode.EaseOut },
				FillBehavior.HoldEnd, null, 0);
			AnimateTo(0, cardHhTransform, EasingMode.EaseOut, _timeMs, () =>
			{
				AnimateTo2(-25, cardHhTransform, EasingMode.EaseInOut, _timeMs / 2);
				AnimateTo(-80, cardHhTransform, EasingMode.EaseInOut, _timeMs / 2);
			});
		}

        public void OnLightImportStarted()
		{
			// Clearing restarts the indices: afterwards the shadow is 0, card4 is 1 and
			// Card4_shadow is 2.
			RootGrid.Children.Clear();

			// show shadow
			Image shadow = Shadow;
			shadow.AnimateOpacity(1, _timeMs / 2, new ExponentialEase {EasingMode = EasingMode.EaseOut},
				FillBehavior.HoldEnd, null, _timeMs/2);

			TranslateTransform card4Position = CreateCardState(4);
			AnimateTo(0, card4Position, EasingMode.EaseInOut, _timeMs);
		}

		public void OnBuildStatsAfterLightImportStarted()
		{
			// Fewer than five children means the three-child layout from OnLightImportStarted; the
			// first-import path leaves nine (seven from OnLoaded, two from ShowLightImportCard).
			if (RootGrid.Children.Count < 5)
			{
				OnBuildStatsAfterNonFirstLightImport();
				return;
			}

			// Index 7 is card4 in the nine-child layout; it settles to (0, 0) before card3 is
			// added on top.
			var cardPosition = GetCardPosition(7);
			AnimateTo(0, cardPosition, EasingMode.EaseInOut, _timeMs, ShowBuildStatsCard);
			AnimateTo2(0, cardPosition, EasingMode.EaseInOut, _timeMs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowBuildStatsCard()
		{
			// Adds another card3 at index 9 and its shadow at 10; index 8 is Card4_shadow.
			TranslateTransform cardPosition = CreateCardState(3);
			AnimateTo(0, cardPosition, EasingMode.EaseOut, _timeMs, () =>
			{
				AnimateTo2(-25, cardPosition, EasingMode.EaseInOut, _timeMs / 2);
				AnimateTo(-80, cardPosition, EasingMode.EaseInOut, _timeMs / 2);
			});
			GetShadowImage(8).AnimateOpacity(1, _timeMs, new ExponentialEase { EasingMode = EasingMode.EaseOut },
				FillBehavior.HoldEnd, null, 0);
		}

        public void OnBuildStatsStarted()
		{
			// Same pattern as OnLightImportStarted with card3: shadow at 0, card3 at 1,
			// Card3_shadow at 2.
			RootGrid.Children.Clear();

			// show shadow
			Image shadow = Shadow;
			shadow.AnimateOpacity(1, _timeMs / 2, new ExponentialEase { EasingMode = EasingMode.EaseOut },
				FillBehavior.HoldEnd, null, _timeMs/2);

			TranslateTransform cardStateTransform = CreateCardState(3);
			AnimateTo(0, cardStateTransform, EasingMode.EaseInOut, _timeMs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLayoutUpdatedOnce(object sender, EventArgs e)
		{
			// Detaching before the call makes the handler run once per subscription.
			LayoutUpdated -= OnLayoutUpdatedOnce;
			OnBuildStatsStarted();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLoadedOnce(object sender, RoutedEventArgs e)
		{
			Loaded -= OnLoadedOnce;
			OnBuildStatsStarted();
		}

		public void OnBuildStatsAfterNonFirstLightImport()
		{
			// Adds card3 at 3 and Card3_shadow at 4 after the three children from
			// OnLightImportStarted, so index 2 below is Card4_shadow.
			TranslateTransform firstCardPosition = CreateCardState(3);
			// open cards
			AnimateTo(0, firstCardPosition, EasingMode.EaseInOut, _timeMs, () =>
			{
				AnimateTo(-80, firstCardPosition, EasingMode.EaseInOut, _timeMs / 2);
				AnimateTo2(-25, firstCardPosition, EasingMode.EaseInOut, _timeMs / 2);
			});
			Image shadow = GetShadowImage(2);
			shadow.AnimateOpacity(1, _timeMs, new ExponentialEase {EasingMode = EasingMode.EaseOut},
				FillBehavior.HoldEnd, null, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private TranslateTransform CreateCardState(int cardIndex)
		{
			// set start positions
			TranslateTransform cardTransform = new TranslateTransform(0, -this.FindParent<Border>().Height);

			// Card and shadow share one transform, so every later AnimateTo or AnimateTo2 on the
			// returned value moves both images together; only the shadow starts hidden.
			GetCardImage(cardIndex).RenderTransform = cardTransform;

			Image card = GetCardShadowImage(cardIndex);
			card.RenderTransform = cardTransform;
			card.Opacity = 0;

			return cardTransform;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private TranslateTransform GetCardPosition(int index)
		{
			// An out-of-range index yields a new transform attached to no element, so animating it
			// moves nothing on screen.
			if(RootGrid.Children.Count <= index)
				return new TranslateTransform();

			return RootGrid.Children[index].Cast<Image>().RenderTransform.Cast<TranslateTransform>();
		}

		private Image Shadow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Each read creates and appends a new image, so reading the property twice adds
				// two children and shifts later indices.
				Image result = new Image()
				{
					Source = new BitmapImage(new System.Uri(@"pack://application:,,,/ZenreVex;component\Resources\Icons\AltaNor\ImportCards\shadow_transp.png", System.UriKind.Absolute)),
					Margin = new Thickness(-60, 0, 0, 0),
					Name = "Shadow",
					Width = 689,
					Height = 286,
					VerticalAlignment = VerticalAlignment.Bottom,
					HorizontalAlignment = HorizontalAlignment.Center,
					Opacity = 0
				};
				RootGrid.Children.Add(result);
				return result;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Image GetShadowImage(int placeIndex)
		{
			// No range check, unlike GetCardPosition; the index must match the add order.
			return RootGrid.Children[placeIndex].Cast<Image>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Image GetCardShadowImage(int cardIndex)
		{
			return GetCardImage(string.Format("Card{0}_shadow", cardIndex));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Image GetCardImage(int cardIndex)
		{
			return GetCardImage("card" + cardIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Image GetCardImage(string name)
		{
			// Each call appends a new Image rather than finding an existing one; ZIndex is the
			// child count before the add, so later images draw above earlier ones.
			Image card = new Image
			{
				Width = 433,
				Height = 344,
				VerticalAlignment = VerticalAlignment.Bottom,
				HorizontalAlignment = HorizontalAlignment.Center,
				Margin = new Thickness(0, 0, 0, 50)
			};
			card.Name = name;
			// The name, "cardN" or "CardN_shadow", selects the PNG resource.
			card.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/ZenreVex;component\Resources\Icons\AltaNor\ImportCards\" + name + ".png", System.UriKind.Absolute));
			Panel.SetZIndex(card, RootGrid.Children.Count);

			RootGrid.Children.Add(card);
			return card;
		}
	}
}
