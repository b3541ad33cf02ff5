/*
 * Returns the primary screen's width and height in WPF device-independent units.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Common
{
  public class ScreenSizeProvider
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Size GetScreenSize()
    {
      return new Size(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
    }
  }
}
