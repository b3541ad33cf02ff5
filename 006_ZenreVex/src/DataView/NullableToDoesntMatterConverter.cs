/*
 * A two-way converter: a null source shows the DoesntMatter text, and ConvertBack turns that text
 * back into null, so null survives the round trip.
 */
namespace ZenreVex.DataView
{
	using System;
	using System.Globalization;
	using Common;
	using global::Common;
	using ZenreVex.Properties;

	/// <summary>
	/// Convert null values to DoesntMatterString
	/// </summary>
	public class NullableToDoesntMatterConverter : MarkupConverter
	{
		/// <inheritdoc />
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return Common.DoesntMatter;
			}

			return value;
		}

		/// <inheritdoc />
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The static Equals accepts a null value, which falls through and is returned as null.
			if (Equals(value, Common.DoesntMatter))
			{
				return null;
			}

			return value;
		}
	}
}
