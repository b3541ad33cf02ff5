/*
 * Maps bound values for display: empty input becomes null, an INullable whose IsNull is set
 * becomes the DoesntMatter text, and other values pass through.
 */
namespace ZenreVex.DataView
{
	using System;
	using System.Globalization;
	using Common;
	using global::Common;
	using ZenreVex.Properties;

	/// <summary>
	/// Convert items holding a null value to DoesntMatterString
	/// </summary>
	public class NullableItemToDoesntMatterConverter : MarkupConverter
	{
		/// <inheritdoc />
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// This check runs first, so whitespace-only strings give null, not DoesntMatter.
			if (value == null
				|| value is string && string.IsNullOrWhiteSpace((string)value))
			{
				return null;
			}

			if (value is INullable && ((INullable)value).IsNull)
			{
				return Common.DoesntMatter;
			}

			return value;
		}
	}
}
