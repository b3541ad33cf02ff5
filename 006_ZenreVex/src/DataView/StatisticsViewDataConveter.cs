/*
 * A multi-value binding converter that does the same build as StatisticsViewDataContainer.
 * values[0] must be a StatisticsViewData and values[1] a StatisticsViewContext. The result is the
 * built visual tree, a placeholder string when the context has no popup profile, or null when
 * either input is missing or of another type. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    public class StatisticsViewDataConveter : IMultiValueConverter
    {
        /// <inheritdoc />
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var data = values[0] as StatisticsViewData;
            var context = values[1] as StatisticsViewContext;

            if (data == null || context == null)
            {
                return null;
            }

            if (context.PopupProfile == null)
            {
                return "No Popup Profile";
            }

            var logical = new MainPopupLogical(data, context, context.PopupProfile);

            return ManualTreeHelper.BuildVisualTree(null, logical, null);
        }

        /// <inheritdoc />
        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
