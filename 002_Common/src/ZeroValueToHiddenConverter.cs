/*
 * Hides the element for an int of 0 but keeps its layout space, unlike Collapsed; any other value
 * shows it.
 */
using System;
using System.Globalization;
using System.Windows;


namespace Common
{
    public class ZeroValueToHiddenConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value == 0 ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
