/*
 * Builds a report row title from a multi-binding: values[0] holds the raw title, and values[1]
 * holds an optional IReportRowTitleConverter that reformats it when CanConvert agrees.
 */
namespace ZenreVex.DataView
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	/// <summary>
	/// Приобразует заголовок строки отчета
	/// </summary>
	public class ReportRowTitleConverter : IMultiValueConverter
	{
		/// <inheritdoc />
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			IReportRowTitleConverter converter = null;
			// Any other second value leaves the converter null, so the title falls back to
			// ToString.
			if (values[1] is IReportRowTitleConverter)
			{
				converter = (IReportRowTitleConverter)values[1];
			}

			if (converter != null && converter.CanConvert(values[0]))
			{
				return converter.Convert(values[0]);
			}

			return values[0].ToString();
		}

		/// <inheritdoc />
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
