/*
 * Passes a bound path string to FileHelper.GetJustFileName and returns its result. A null value
 * comes back as null without calling the helper.
 */
namespace ZenreVex.Common.Controls.Converters {
  using System;
  using System.Globalization;
  using System.Runtime.CompilerServices;
  using global::Common;

  public class FilePathToFileNameConverter : MarkupConverter {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      if (value == null) {
        return null;
      }

      return FileHelper.GetJustFileName((string) value);
    }
  }
}
