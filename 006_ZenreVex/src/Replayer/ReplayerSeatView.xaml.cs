/*
 * Animates one poker seat in a WPF hand replayer, driven by events that its view model raises. The
 * DataContextChanged handler moves every event subscription from the old view model to the new
 * one, and the Loaded and Unloaded handlers attach and detach the current one. The handlers slide
 * chip views between the seat centre, the bet position and the pot, fade cards on fold, flash the
 * action name over the nickname and grow or shrink a shadow on the active seat. Chip movements go
 * through AnimateTranslate, with offsets measured from the view model's ChipsLeftBottomCorner, so
 * (0,0) is the bet's resting place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using ZenreVex.Replayer.Chips;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
	/// <summary>
	/// Логика взаимодействия для ReplayerSeatView.xaml
	/// </summary>
	public partial class ReplayerSeatView
	{
		/// <summary>
		/// Durations in milliseconds, set from outside; while they stay 0, the animations that use
		/// them finish at once.
		/// </summary>
		public int ChipsAnimationDurationMs;
		public int FoldAnimationDurationMs;
		public int ActionAnimationDurationMs;
		public int IsActiveAnimationDurationMs;
		public int ChipsFromPotAtSdAnimDelayMs;

		#region Public properties

		/// <summary>
		/// Pause, set as the fade-out BeginTime, during which the action text stays fully shown.
		/// </summary>
		public int LastActionShowDurationMs => 200;

		public ReplayerSeatViewModel ViewModel { get; set; }
		public FrameworkElement ChipsView => ChipsStackPanel;

		#endregion

		#region Constructor

		public ReplayerSeatView()
		{
			InitializeComponent();

			// Detaching from the previous view model first stops its events from still driving
			// this view after the DataContext changes.
			void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
			{
				if (ViewModel != null)
				{
					ScreenAdapter_UnsubscribeDeadEvents(ViewModel);
				}

				// store strong reference
				ViewModel = (ReplayerSeatViewModel)e.NewValue;

				if (ViewModel != null)
				{
					ScreenAdapter_SubscribeEvents(ViewModel);
				}
			}
			DataContextChanged += OnDataContextChanged;
		}

		#endregion

		#region Animation

		/// <summary>
		/// Unsubscribing first makes this repeatable: a Loaded after DataContextChanged does not
		/// attach each handler twice.
		/// </summary>
		void ScreenAdapter_SubscribeEvents(ReplayerSeatViewModel screenAdapter)
		{
			if (screenAdapter == null)
				return;

			ScreenAdapter_UnsubscribeDeadEvents(screenAdapter);

			screenAdapter.ChipsAnimated += OnChipsAnimated;
			screenAdapter.ChipsToPotAnimated += OnChipsToPotAnimated;
			screenAdapter.ChipsBackAnimated += OnChipsBackAnimated;
			screenAdapter.ExtraChipsAnimated += OnExtraChipsAnimated;
			screenAdapter.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
			screenAdapter.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
			screenAdapter.ActionAnimated += OnActionAnimated;
			screenAdapter.FoldAnimated += OnFoldAnimated;
			screenAdapter.FoldBackAnimated += OnFoldBackAnimated;
			screenAdapter.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
			screenAdapter.IsActiveAnimated += OnIsActiveAnimated;
		}

		/// <summary>
		/// Removing a handler that was never attached does nothing, so this is harmless on a fresh
		/// view model.
		/// </summary>
		void ScreenAdapter_UnsubscribeDeadEvents(ReplayerSeatViewModel screenAdapter)
		{
			if (screenAdapter == null)
				return;

			screenAdapter.ChipsAnimated -= OnChipsAnimated;
			screenAdapter.ChipsToPotAnimated -= OnChipsToPotAnimated;
			screenAdapter.ChipsBackAnimated -= OnChipsBackAnimated;
			screenAdapter.ExtraChipsAnimated -= OnExtraChipsAnimated;
			screenAdapter.ExtraChipsBackAnimated -= OnExtraChipsBackAnimated;
			screenAdapter.ChipsToPotBackAnimated -= OnChipsToPotBackAnimated;
			screenAdapter.ActionAnimated -= OnActionAnimated;
			screenAdapter.FoldAnimated -= OnFoldAnimated;
			screenAdapter.FoldBackAnimated -= OnFoldBackAnimated;
			screenAdapter.ChipsToWinnerAnimated -= OnChipsToWinnerAnimated;
			screenAdapter.IsActiveAnimated -= OnIsActiveAnimated;
		}

		void OnLoaded(object sender, RoutedEventArgs e)
		{
			ScreenAdapter_SubscribeEvents(ViewModel);
		}

		void OnUnloaded(object sender, RoutedEventArgs e)
		{
			ScreenAdapter_UnsubscribeDeadEvents(ViewModel);
		}


		/// <summary>
		/// Chips start at the seat centre and slide to the bet position while fading in; for a
		/// centre of (100,200) and a corner of (140,160), the start offset is (-40,40).
		/// </summary>
		public void OnChipsAnimated()
		{
			Point destination = ViewModel.SeatBounds.Center;

			AnimateTranslate(
					ChipsView,
					destination.X - ViewModel.ChipsLeftBottomCorner.X,
					destination.Y - ViewModel.ChipsLeftBottomCorner.Y,
					0,
					0,
					EasingMode.EaseOut,
					EasingMode.EaseInOut,
					1,
					null);
		}

		/// <summary>
		/// The reverse of OnChipsAnimated: chips slide to the seat centre and fade out, then both
		/// amounts are set to zero.
		/// </summary>
		public void OnChipsBackAnimated()
		{
			Point destination = ViewModel.SeatBounds.Center;

			AnimateTranslate(
					ChipsView, 
					0, 
					0, 
					destination.X - ViewModel.ChipsLeftBottomCorner.X, 
					destination.Y - ViewModel.ChipsLeftBottomCorner.Y,
					EasingMode.EaseIn,
					EasingMode.EaseIn,
					0,
					SetBetAmountToZero);
		}

		/// <summary>
		/// Only the absolute size of the rounded delta is drawn; the separate ExtraChips view shows
		/// at full opacity and slides into the seat while fading out, and no amount changes.
		/// </summary>
		public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
		{
			Point destination = ViewModel.SeatBounds.Center;

			// create view
			ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2).Abs());
			ExtraChips.Opacity = 1;

			AnimateTranslate(
					ExtraChips, 
					0, 
					0,
					destination.X - ViewModel.ChipsLeftBottomCorner.X,
					destination.Y - ViewModel.ChipsLeftBottomCorner.Y,
					EasingMode.EaseIn,
					EasingMode.EaseIn,
					0,
					null);
		}

		/// <summary>
		/// Extra chips fly from the seat to the bet. Only when the X movement finishes are the
		/// absolute deltas added and the extra view hidden, so the bet total updates as the chips
		/// land.
		/// </summary>
		public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
		{
			// create view
			ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2));

			Point destination = ViewModel.SeatBounds.Center;

			AnimateTranslate(
					ExtraChips,
					destination.X - ViewModel.ChipsLeftBottomCorner.X,
					destination.Y - ViewModel.ChipsLeftBottomCorner.Y,
					0,
					0,
					EasingMode.EaseOut,
					EasingMode.EaseIn,
					1,
					() =>
					{
						// Guards against the view model having been cleared before the animation
						// ended.
						if (ViewModel != null)
						{
							// The bet delta is rounded after taking its absolute value, for
							// example -1.257 adds 1.26, while the chips delta is added unrounded.
							ViewModel.BetAmount += deltaBetAmount.Abs().Rounded(2);
							ViewModel.ChipsAmount += deltaChipsAmount.Abs();

							if (ExtraChips != null)
							{
								ExtraChips.Opacity = 0;
							}
						}
					},
					false);
		}

		/// <summary>
		/// FillBehavior.Stop returns the offset to (0,0) once the move ends, and the completion
		/// callback clears both amounts.
		/// </summary>
		public void OnChipsToPotAnimated(Point potCenter)
		{
			ReplayerSeatViewModel seat = ViewModel;
			if (seat == null)
				return;
			AnimateTranslate(
					ChipsView,
					0,
					0,
					potCenter.X - seat.ChipsLeftBottomCorner.X,
					potCenter.Y - seat.ChipsLeftBottomCorner.Y,
					EasingMode.EaseInOut,
					EasingMode.EaseInOut,
					0,
					SetBetAmountToZero,
					false,
					0,
					FillBehavior.Stop);
		}

		/// <summary>
		/// Chips start hidden at the pot offset and slide back to the bet position while fading in,
		/// holding the end state.
		/// </summary>
		public void OnChipsToPotBackAnimated(Point potCenterPoint)
		{
			ChipsView.Opacity = 0;
			AnimateTranslate(
					ChipsView,
					-ViewModel.ChipsLeftBottomCorner.X + potCenterPoint.X,
					-ViewModel.ChipsLeftBottomCorner.Y + potCenterPoint.Y,
					0,
					0,
					EasingMode.EaseInOut,
					EasingMode.EaseInOut,
					1,
					null,
					true,
					0,
					FillBehavior.HoldEnd);
		}

		/// <summary>
		/// The active seat gets a blurred shadow (radius 15, depth 5); an inactive seat animates
		/// both back to 0.
		/// </summary>
		public void OnIsActiveAnimated()
		{
			if (ViewModel.IsActive)
			{
				SeatShadowEffect.BeginAnimation(
					DropShadowEffect.BlurRadiusProperty,
					new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));

				SeatShadowEffect.BeginAnimation(
					DropShadowEffect.ShadowDepthProperty,
					new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
			}
			else
			{
				SeatShadowEffect.BeginAnimation(
					DropShadowEffect.BlurRadiusProperty,
					new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));

				SeatShadowEffect.BeginAnimation(
					DropShadowEffect.ShadowDepthProperty,
					new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
			}
		}

		/// <summary>
		/// An opacity target of -1 skips the opacity animation, so the chips keep their current
		/// opacity as they move from the pot start point to the bet position.
		/// </summary>
		public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
		{
			Point destination = ViewModel.ParentHandViewModel.PotChipsStartPoint;
			AnimateTranslate(
					ChipsView,
					destination.X - ViewModel.ChipsLeftBottomCorner.X,
					destination.Y - ViewModel.ChipsLeftBottomCorner.Y,
					0,
					0,
					EasingMode.EaseInOut,
					EasingMode.EaseInOut,
					-1,
					null);
		}

		/// <summary>
		/// Hidden cards are faded back in only when there is at least one, while visible cards need
		/// only a non-null list.
		/// </summary>
		public void OnFoldBackAnimated()
		{
			if (ViewModel != null)
			{
				if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
				{
					HiddenCards.Opacity = 0;
					HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs);
				}

				if (ViewModel.VisibleCards != null)
				{
					VisibleCards.Opacity = 0;
					VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs);
				}
			}
		}

		public void OnFoldAnimated()
		{
			if (ViewModel != null)
			{
				if (ViewModel.HiddenCards != null)
				{
					if (ViewModel.HiddenCards.Count > 0)
					{
						// The flag is forced on so the cards are shown during the fade.
						// FillBehavior.Stop restores full opacity at the end, and clearing the
						// flag in the callback then hides them.
						ViewModel.IsCardsHidden = true;
						HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () =>
						{
							ViewModel.IsCardsHidden = false;
						});
					}
				}

				if (ViewModel.VisibleCards != null)
				{
					if (ViewModel.VisibleCards.Count > 0)
					{
						ViewModel.IsCardsVisible = true;
						VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () =>
						{
							ViewModel.IsCardsVisible = false;
						});
					}
				}
			}
		}

		/// <summary>
		/// The action name fades in, holds for LastActionShowDurationMs and fades out, with the
		/// nickname hidden meanwhile.
		/// </summary>
		public void OnActionAnimated(ActionTypes actionType)
		{
			ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();

			DoubleAnimation anim = new DoubleAnimation
			{
				To = 1,
				Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
			};

			anim.Completed += (sender, e) =>
			{
				ReplayerHandViewModel handVM = ViewModel?.ParentHandViewModel;
				// Without a parent hand, no fade-out is started, so the action text stays and the
				// nickname stays hidden.
				if (handVM == null) return;

				DoubleAnimation anim2 = new DoubleAnimation
				{
					To = 0,
					Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
					BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs),
				};

				anim2.Completed += (sender2, e2) =>
				{
					// The nickname comes back only if the text really ended near transparent.
					if (ActionTextBlock.Opacity.IsAlmostZero())
						NicknameTextBlock.Opacity = 1;
				};

				ActionTextBlock.BeginAnimation(OpacityProperty, anim2);
			};

			NicknameTextBlock.Opacity = 0;
			ActionTextBlock.BeginAnimation(OpacityProperty, anim);
		}

		#endregion

		#region Helper

		/// <summary>
		/// Replaces the view's RenderTransform with a new translation at the start offset and
		/// animates X and Y over ChipsAnimationDurationMs after delayMs. A negative opacityTo
		/// leaves opacity alone.
		/// </summary>
		public void AnimateTranslate(
			FrameworkElement view,
			double fromX,
			double fromY, 
			double toX,
			double toY, 
			EasingMode easeX,
			EasingMode easeY,
			double opacityTo,
			Action onCompleted,
			bool keepOpacity = true,
			int delayMs = 0,
			FillBehavior fillBehavior = FillBehavior.HoldEnd)
		{
			TranslateTransform transform = new TranslateTransform(fromX, fromY);
			view.RenderTransform = transform;

			DoubleAnimation animX = new DoubleAnimation
			{
				To = toX,
				Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
				EasingFunction = new ExponentialEase
				{
					EasingMode = easeX
				},
				BeginTime = TimeSpan.FromMilliseconds(delayMs),
				FillBehavior = fillBehavior
			};

			DoubleAnimation animY = new DoubleAnimation
			{
				To = toY,
				Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
				EasingFunction = new ExponentialEase
				{
					EasingMode = easeY
				},
				BeginTime = TimeSpan.FromMilliseconds(delayMs),
				FillBehavior = fillBehavior
			};

			if (onCompleted != null)
				animX.Completed += (s, e) => onCompleted();

			transform.BeginAnimation(TranslateTransform.XProperty, animX);
			transform.BeginAnimation(TranslateTransform.YProperty, animY);

			if (opacityTo >= 0)
			{
				view.AnimateOpacity(opacityTo, ChipsAnimationDurationMs, new ExponentialEase
				{
					EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut
				}, keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop, null, delayMs);
			}
		}

		/// <summary>
		/// Splits the amount into chips of the profile's denominations, then groups them into heaps
		/// capped by the profile's heap and per-heap limits.
		/// </summary>
		public ChipsView CreateChipsView(double chipsAmount)
		{
			return new ChipsView
			{
				ChipWidth = ViewModel.ChipWidth,
				Chips = ChipHelper.GetChipHeaps(ChipHelper.GetChips(chipsAmount, ViewModel.ReplayerProfile.Chips), 
					ViewModel.ReplayerProfile.MaxChipHeapsInBet, ViewModel.ReplayerProfile.MaxChipsInHeap)
			};
		}

		/// <summary>
		/// Serves as the completion callback for moves that take chips away from the bet position.
		/// </summary>
		public void SetBetAmountToZero()
		{
			ViewModel.BetAmount = 0;
			ViewModel.ChipsAmount = 0;
		}

		#endregion
	}
}
