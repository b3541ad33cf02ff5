/*
 * Collapses the element for an int of 0, freeing its layout space; any other int shows it, and a
 * non-int value throws.
 */
using System;
using System.Globalization;
using System.Windows;


namespace Common
{
    public class ZeroValueToVisibilityConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
