/*
 * Turns a bound Filter, or an int filter id, into an AutoDescriptionView for display. Null, or an
 * id with no filter, yields null.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class FilterToDescriptionConverter : MarkupConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(
          object value,
          Type targetType,
          object parameter,
          CultureInfo culture)
        {
            if (value == null)
                return null;
            // A value that is neither a Filter nor a boxed int throws on the unboxing cast.
            Filter filter = value as Filter ?? MultyEntityExtensions.GetFilter((int) value);
            if (filter == null)
                return null;
            return new AutoDescriptionView(filter, true);
        }
    }
}
