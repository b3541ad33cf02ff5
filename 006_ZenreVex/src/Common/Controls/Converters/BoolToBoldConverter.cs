/*
 * Maps a bool binding value to a font weight: true gives FontWeights.Bold and false gives
 * FontWeights.Normal. The value is cast directly, so it must be a bool.
 */
namespace ZenreVex.Common.Controls.Converters {
  using System;
  using System.Globalization;
  using System.Runtime.CompilerServices;
  using System.Windows;
  using global::Common;

  public class BoolToBoldConverter : MarkupConverter {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return (bool)value ? FontWeights.Bold : FontWeights.Normal;
    }
  }
}
