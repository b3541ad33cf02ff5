/*
 * Collapses the element for an int of 0 and shows it otherwise; Math.Abs throws OverflowException
 * on int.MinValue.
 */
using System;
using System.Globalization;
using System.Windows;


namespace Common
{
    public class ZerIntToVisibilityConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Abs((int)value) == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    
}
