/*
 * Converter that negates a bool; ConvertBack is inherited from the base class, which throws.
 */
using System;
using System.Globalization;

namespace Common
{
    public class InverseBoolConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }                
    }
}
