namespace ZenreVex.DataView
{
	using System;
	using System.Globalization;
	using Common;
	using global::Common;
	using ZenreVex.Properties;

	/// <summary>
	/// Translate object string value to correspond common value in CommonStrings.resx 
	/// </summary>
	public class ObjectToCommonTranslatedStringConverter : MarkupConverter
	{
		/// <inheritdoc />
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}
			// Falls back to the raw text when no common resource entry matches.
			return PropertiesHelper<Common>.FindValue(value.ToString()) ?? value.ToString();
		}
	}
}
