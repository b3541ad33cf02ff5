/*
 * Converts the pointer position relative to the main window into screen coordinates;
 * Application.Current and its MainWindow must be set.
 */
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public class MouseHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Point GetMousePositionOnScreen()
		{
			var relativePos = Mouse.GetPosition(Application.Current.MainWindow);
			return Application.Current.MainWindow.PointToScreen(relativePos);
		}
	}
}
