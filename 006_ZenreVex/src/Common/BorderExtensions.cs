/*
 * Fluent extension methods that set a WPF Border's brush, thickness or padding and then return the
 * same instance, so the calls can be chained while a control is built.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
	public static class BorderExtensions
	{
		public static Border WithBorderOptions(this Border border, BorderOptions borderOptions)
		{
			border.BorderBrush = borderOptions.Brush.ToBrush();
			border.BorderThickness = borderOptions.BorderThickness;

			return border;
		}

		/// <summary>
		/// The generic overloads return the caller's own Border subtype, so a chain that goes on to
		/// call subtype members still compiles.
		/// </summary>
		public static T WithPadding<T>(this T border, double padding)
			where T : Border
		{
			border.Padding = new Thickness(padding);
			return border;
		}

		public static T WithPadding<T>(this T border, double left, double top, double right, double bottom)
			where T : Border
		{
			border.Padding = new Thickness(left, top, right, bottom);
			return border;
		}
	}
}
