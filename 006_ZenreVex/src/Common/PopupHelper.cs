/*
 * Attached properties and one extension method that give popups and windows click behaviour.
 * CloseOnClick hooks a popup's left press so that it closes the popup. ParentPopupClosedObserver
 * waits for the element's Loaded event, then subscribes to the Closed event of the Popup that
 * FindParent returns and calls whichever observer is set when the popup closes. IsMainPopup and
 * PlayerAliasKey only store values. ToOpenMainPopupOnClickWithoutMove makes a left press on a
 * window that has not moved close it and show the main statistics popup.
 */
using Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Popup = System.Windows.Controls.Primitives.Popup;
using System.Windows.Input;

namespace ZenreVex.Common
{
	public static class PopupHelper
	{
		public static readonly DependencyProperty CloseOnClickProperty = DependencyProperty.RegisterAttached("CloseOnClick", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false, new PropertyChangedCallback(OnClosedOnClickChanged)));

		public static readonly DependencyProperty IsMainPopupProperty = DependencyProperty.RegisterAttached("IsMainPopup", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false));

		public static readonly DependencyProperty PlayerAliasKeyProperty = DependencyProperty.RegisterAttached("PlayerAliasKey", typeof(PlayerAliasKey), typeof(PopupHelper), new PropertyMetadata(default(PlayerAliasKey)));

		/// <summary>
		/// Only a change to a non-null observer does anything here. Clearing it removes no handler,
		/// but the Closed handler then reads null and does nothing.
		/// </summary>
		public static readonly DependencyProperty ParentPopupClosedObserverProperty = DependencyProperty.RegisterAttached("ParentPopupClosedObserver", typeof(IParentPopupClosedObserver), typeof(PopupHelper), new PropertyMetadata(null, new PropertyChangedCallback(OnParentPopupClosedObserverChanged)));

		public static bool GetCloseOnClick(DependencyObject obj)
		{
			return (bool)obj.GetValue(CloseOnClickProperty);
		}

		public static void SetCloseOnClick(DependencyObject obj, bool value)
		{
			obj.SetValue(CloseOnClickProperty, value);
		}

		public static bool GetIsMainPopup(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsMainPopupProperty);
		}

		public static void SetIsMainPopup(DependencyObject obj, bool value)
		{
			obj.SetValue(IsMainPopupProperty, value);
		}

		public static PlayerAliasKey GetPlayerAliasKey(DependencyObject obj)
		{
			return (PlayerAliasKey)obj.GetValue(PlayerAliasKeyProperty);
		}

		public static void SetPlayerAliasKey(DependencyObject obj, PlayerAliasKey value)
		{
			obj.SetValue(PlayerAliasKeyProperty, value);
		}

		public static IParentPopupClosedObserver GetParentPopupClosedObserver(DependencyObject obj)
		{
			return (IParentPopupClosedObserver)obj.GetValue(ParentPopupClosedObserverProperty);
		}

		public static void SetParentPopupClosedObserver(DependencyObject obj, IParentPopupClosedObserver value)
		{
			obj.SetValue(ParentPopupClosedObserverProperty, value);
		}

		private static void OnParentPopupClosedObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				// The Popup lookup is put off until Loaded, when the element sits in its tree.
				d.Cast<FrameworkElement>().Loaded += el_Loaded;
			}
		}

		private static void el_Loaded(object sender, RoutedEventArgs e1)
		{
			FrameworkElement el = (FrameworkElement)sender;
			// Unsubscribing first means later Loaded events, such as after the element is
			// reattached, add no more Closed handlers.
			el.Loaded -= el_Loaded;
			if (GetParentPopupClosedObserver(el) != null)
			{
				el.FindParent<Popup>().Closed += delegate(object s, EventArgs e2)
				{
					// The observer is read again at close time, so a replacement set after Loaded
					// is the one that gets called.
					IParentPopupClosedObserver observer = GetParentPopupClosedObserver(el);
					if (observer != null)
					{
						observer.OnParentPopupClosed();
					}
				};
			}
		}

		private static void OnClosedOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Any change removes the handler; only the change to true attaches it again.
			// Precondition: the target must be a Popup, because any other type gives null here.
			Popup popup = d as Popup;
			popup.MouseLeftButtonDown -= ClosePopupOnClick;
			if (GetCloseOnClick(d))
			{
				popup.MouseLeftButtonDown += ClosePopupOnClick;
			}
		}

		/// <summary>
		/// This handler is attached only to popups in OnClosedOnClickChanged, so the sender is
		/// always a Popup.
		/// </summary>
		private static void ClosePopupOnClick(object s, MouseButtonEventArgs e1)
		{
			((Popup)s).IsOpen = false;
		}

		public static Window ToOpenMainPopupOnClickWithoutMove(this Window wnd, PlayerAliasKey playerAliasKey, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null)
		{
			// Monitoring is turned on before the press handler is added, because the handler
			// relies on GetMouseMovedOnce for this window.
			MouseMoveMonitor.SetToMonitorMouseMove(wnd, true);
			wnd.PreviewMouseLeftButtonDown += delegate(object s, MouseButtonEventArgs e)
			{
				// The press acts only while GetMouseMovedOnce is false for wnd, so a press after
				// the window has moved leaves it open.
				if (!MouseMoveMonitor.GetMouseMovedOnce(wnd))
				{
					wnd.Close();
					StatisticsPopupService.ShowMainPopup(playerAliasKey, gameType, context, currentHand, null, false);
				}
			};
			// Returns the same window so that calls can be chained.
			return wnd;
		}
	}
}
