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
	}
}
