/*
 * Maps a bool binding value to scroll bar visibility: true gives Auto and false gives Disabled.
 * The value is cast directly, so it must be a bool.
 */
namespace ZenreVex.Common.Controls.Converters {
  using System;
  using System.Globalization;
  using System.Runtime.CompilerServices;
  using System.Windows.Controls;
  using global::Common;

  public class BoolToAutoScollBarVisibilityConverter : MarkupConverter {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return (bool)value ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
    }
  }
}
