/*
 * Writes a hand count as text: exactly 1 takes the singular resource word, and any other count,
 * zero included, takes the plural one after ToStringWithComma.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public class HandsCountToStringConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int count = (int)value;
			
			return count == 1 ? $"{1} {Properties.Common.Hand}" : $"{count.ToStringWithComma()} {Properties.Common.Hands}";
		}
	}
}
