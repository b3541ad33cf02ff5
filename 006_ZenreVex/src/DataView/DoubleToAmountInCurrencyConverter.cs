/*
 * Multi-binding converter: the first bound value is the amount and the second its currency, whose
 * abbreviation is passed with the amount to WinGraphHelper.GetTitle.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class DoubleToAmountInCurrencyConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other types in either slot, such as an unset binding value, give null.
			return values[0] is double && values[1] is Currencies ? WinGraphHelper.GetTitle((double)values[0], ((Currencies)values[1]).ToAbbreviation()) : null;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
