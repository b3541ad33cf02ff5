/*
 * Converts a bool binding value to Visibility, mapping true to Visible and false to Hidden, which
 * still reserves the element's layout space.
 */
using System;
using Common;
using System.Windows;
using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    public class BoolToHiddenConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((bool)value) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
