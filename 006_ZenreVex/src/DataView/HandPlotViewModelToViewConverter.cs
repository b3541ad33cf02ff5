using System;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    public class HandPlotViewModelToViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values must arrive in this order: HandPlotInfo, then HandPlotOptions, then whether
            // the layout is expanded. A value of any other type makes the cast throw.
            var handPlotInfo = (HandPlotInfo) values[0];
            var handPlotOptions = (HandPlotOptions) values[1];
            handPlotOptions.IsExpandedView = values[2] as bool? == true;
            // A new view is built on every conversion, so each binding update recreates the plot.
            return new HandPlotView(handPlotInfo, handPlotOptions);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
