/*
 * Works like the currency converter but expects an AmountUnits value second. A wrong type in
 * either slot yields null, and ConvertBack throws, so only one-way bindings work.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	public class DoubleToAmountInUnitsConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			return values[0] is double && values[1] is AmountUnits ? WinGraphHelper.GetTitle((double)values[0], ((AmountUnits)values[1]).ToAbbreviation()) : null;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
