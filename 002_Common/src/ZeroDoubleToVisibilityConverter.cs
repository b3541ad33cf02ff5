/*
 * Collapses the element when a double is within 1e-7 of zero, so 5e-8 and -5e-8 both hide it,
 * while NaN shows it.
 */
using System;
using System.Globalization;
using System.Windows;


namespace Common
{
    public class ZeroDoubleToVisibilityConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Abs((double)value) < 1.0e-7 ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    
}
