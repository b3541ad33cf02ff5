/*
 * Formats a single double as a title in USD units after passing it through Rounded(2); the value
 * must be a boxed double or the cast throws.
 */
using System;
using System.Globalization;
using System.Windows.Markup;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class DoubleToDollarConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return WinGraphHelper.GetTitle(((double)value).Rounded(2), AmountUnits.USD.ToAbbreviation());
		}
	}
}
