/*
 * Attached properties that tie a TextBox's text to an integer. Setting Enable to true copies Value
 * into Text, formatted with the invariant culture, and hooks TextChanged so that each edit that
 * parses writes back to Value. A Value change made elsewhere rewrites Text through ValueChanged. A
 * static flag suppresses that rewrite when the change came from the text box itself.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	public class IntTextBoxBehavior
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(IntTextBoxBehavior.EnableProperty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(IntTextBoxBehavior.EnableProperty, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetValue(DependencyObject obj)
		{
			return (int)obj.GetValue(IntTextBoxBehavior.ValueProperty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetValue(DependencyObject obj, int value)
		{
			obj.SetValue(IntTextBoxBehavior.ValueProperty, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void EnableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Only a change to true has an effect; nothing is done when Enable becomes false.
			if ((bool)e.NewValue)
			{
				TextBox tb = (TextBox)sender;
				tb.Text = IntTextBoxBehavior.GetValue(tb).ToString(CultureInfo.InvariantCulture);
				tb.TextChanged += delegate(object s, TextChangedEventArgs e1)
				{
					int i;
					// Text that doesn't parse as an int, such as an empty box, "12a" or a number
					// beyond int range, leaves Value at its last good number. Typing "4" and then
					// "42" sets Value to 4 and then to 42.
					if (int.TryParse(tb.Text, out i))
					{
						// The flag makes ValueChanged skip writing Text back, which would
						// otherwise reformat input such as "007" to "7" while the user types.
						IntTextBoxBehavior.internalChange = true;
						IntTextBoxBehavior.SetValue(tb, i);
						IntTextBoxBehavior.internalChange = false;
					}
				};
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (IntTextBoxBehavior.internalChange)
			{
				return;
			}
			((TextBox)sender).Text = ((int)e.NewValue).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Defaults to false, so the behavior does nothing until a setter or binding turns it on.
		/// </summary>
		public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(IntTextBoxBehavior), new PropertyMetadata(false, new PropertyChangedCallback(IntTextBoxBehavior.EnableChanged)));

		public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(int), typeof(IntTextBoxBehavior), new PropertyMetadata(0, new PropertyChangedCallback(IntTextBoxBehavior.ValueChanged)));

		/// <summary>
		/// Shared by every text box using this behavior, not kept per control.
		/// </summary>
		private static bool internalChange = false;
	}
}
