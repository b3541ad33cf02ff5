/*
 * Maps a bound value to Visible when it is non-null and to Hidden otherwise, so the element keeps
 * its layout space while empty.
 */
using MaterialDalronexDesign;
using System;
using Common;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Common
{
	public class NullToHiddenConverter : MarkupConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null)
			{
				return Visibility.Visible;
			}
			return Visibility.Hidden;
		}
	}
}
