/*
 * Shows a fraction as percent text. The value is multiplied by 100, passed through Rounded(0) and
 * given a "%" suffix, so 0.5 shows as "50%" and null is treated as 0.
 */
namespace ZenreVex.Common.Controls.Converters {
  using System;
  using System.Globalization;
  using System.Runtime.CompilerServices;
  using global::Common;

  public class DoubleToPercentsConverter : MarkupConverter {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      if (value == null) {
        value = 0.0;
      }
      return ((double) value * 100.0).Rounded(0) + "%";
    }
  }
}
