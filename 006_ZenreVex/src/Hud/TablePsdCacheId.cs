using System;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Identifies a table cache by window handle; IsZoom marks zoom tables, which the HUD lookup
	/// rejects.
	/// </summary>
	public class TablePsdCacheId
	{
		public IntPtr TableHwnd;

		public bool IsZoom;
	}
}
