using System.Windows;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Holds the attached IsPinned flag. No change callback is registered, so setting it only
	/// stores the value for readers elsewhere.
	/// </summary>
	public static class PinableWindowHelper
	{
		public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached("IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

		public static bool GetIsPinned(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsPinnedProperty);
		}

		public static void SetIsPinned(DependencyObject obj, bool value)
		{
			obj.SetValue(IsPinnedProperty, value);
		}

		/// <summary>
		/// Pins the window; with no window (null) nothing happens.
		/// </summary>
		public static void PinIfPinable(this Window window)
		{
			if (window != null)
				SetIsPinned(window, true);
		}

		/// <summary>
		/// Closes the window unless it is pinned.
		/// </summary>
		public static void CloseIfNotPinned(Window window)
		{
			if (!GetIsPinned(window))
				window.Close();
		}

		private static readonly DependencyProperty ClickBehaviourProperty = DependencyProperty.RegisterAttached("ClickBehaviour", typeof(ClickBehaviour), typeof(PinableWindowHelper));

		/// <summary>
		/// What clicks and moves do to one window; its handlers are attached once, on first use.
		/// </summary>
		private class ClickBehaviour
		{
			public bool PinOnMouseClick;
			public bool PinOnRightClick;
			public bool PinOnMoved;
			public bool CloseOnLeftClick;
			public bool CloseOnRightClick;
			public System.Action OnClosedByLeftClick;
			public System.Action OnClosedByRightClick;
		}

		private static ClickBehaviour GetClickBehaviour(Window window)
		{
			var behaviour = (ClickBehaviour)window.GetValue(ClickBehaviourProperty);
			if (behaviour != null)
				return behaviour;

			behaviour = new ClickBehaviour();
			window.SetValue(ClickBehaviourProperty, behaviour);

			// A click pins the window if so set, and otherwise closes it unless it is pinned.
			window.MouseLeftButtonUp += (s, e) =>
			{
				if (behaviour.PinOnMouseClick)
					window.PinIfPinable();
				else if (behaviour.CloseOnLeftClick)
				{
					CloseIfNotPinned(window);
					behaviour.OnClosedByLeftClick?.Invoke();
				}
			};
			window.MouseRightButtonUp += (s, e) =>
			{
				if (behaviour.PinOnRightClick)
				{
					window.PinIfPinable();
				}
				else if (behaviour.CloseOnRightClick)
				{
					CloseIfNotPinned(window);
					behaviour.OnClosedByRightClick?.Invoke();
				}
			};
			window.LocationChanged += (s, e) =>
			{
				if (behaviour.PinOnMoved && window.IsLoaded)
					window.PinIfPinable();
			};
			return behaviour;
		}

		public static T ToPinOnMouseClick<T>(this T window, bool value = true) where T : Window
		{
			GetClickBehaviour(window).PinOnMouseClick = value;
			return window;
		}

		/// <summary>
		/// A left click pins the window, as ToPinOnMouseClick.
		/// </summary>
		public static T SetPinOnLeftClick<T>(this T window) where T : Window
		{
			return window.ToPinOnMouseClick();
		}

		public static T ToPinOnRightClick<T>(this T window, bool value = true) where T : Window
		{
			GetClickBehaviour(window).PinOnRightClick = value;
			return window;
		}

		public static T ToPinOnMoved<T>(this T window, bool value = true) where T : Window
		{
			GetClickBehaviour(window).PinOnMoved = value;
			return window;
		}

		/// <summary>
		/// A click closes the window unless it is pinned; onClosed, when given, runs after.
		/// </summary>
		public static T ToCloseOnLeftClick<T>(this T window, bool value = true, System.Action onClosed = null) where T : Window
		{
			var behaviour = GetClickBehaviour(window);
			behaviour.CloseOnLeftClick = value;
			behaviour.OnClosedByLeftClick = onClosed;
			return window;
		}

		/// <summary>
		/// A right click closes the window unless it is pinned; onClosed, when given, runs after.
		/// </summary>
		public static T ToCloseOnRightClick<T>(this T window, bool value = true, System.Action onClosed = null) where T : Window
		{
			var behaviour = GetClickBehaviour(window);
			behaviour.CloseOnRightClick = value;
			behaviour.OnClosedByRightClick = onClosed;
			return window;
		}
	}
}
