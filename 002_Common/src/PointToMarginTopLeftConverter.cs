/*
 * Turns a Point into a left/top margin, so (10, 20) gives Thickness(10, 20, 0, 0) with right and
 * bottom zero.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Common
{
    public class PointToMarginTopLeftConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Point p = (Point)value;
            return new Thickness(p.X, p.Y, 0, 0);
        }
    }
}
