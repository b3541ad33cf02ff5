/*
 * Two converters wrap values in NullableContainer. One wraps a single value and unwraps it in
 * ConvertBack; the other wraps each item of a sequence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;

namespace Common
{
    public class ToNullableContainerConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NullableContainer(value);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casts to NullableContainer, so a value of any other type throws
            // InvalidCastException.
            return ((NullableContainer)value).Value;
        }
    }

    public class ILitToNullableContainersList : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<NullableContainer> listRes = new List<NullableContainer>();
            // Items keep their order and an empty sequence gives an empty list; ConvertBack is
            // inherited from the base class, which throws.
            foreach (object v in (System.Collections.IEnumerable)value)
            {
                listRes.Add(new NullableContainer(v));
            }
            return listRes;
        }
    }
}
