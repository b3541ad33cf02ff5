// Stand-in for HudBase.HudBaseController of the HudBase overlay library: shows a WPF tree in a
// borderless window over a table window and reports when that table window moves, is resized or
// is destroyed.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace HudBase
{
	public class HudBaseController
	{
		public static event Action<IntPtr> WindowSizeChanged;
		public static event Action<IntPtr> WindowMoved;
		public static event Action<IntPtr> WindowClosed;

		private const int WS_POPUP = unchecked((int)0x80000000);
		private const int WS_VISIBLE = 0x10000000;
		private const int WS_EX_TOOLWINDOW = 0x00000080;
		private const int WS_EX_NOACTIVATE = 0x08000000;
		private const int WS_EX_TOPMOST = 0x00000008;
		private const uint EVENT_OBJECT_DESTROY = 0x8001;
		private const uint EVENT_OBJECT_LOCATIONCHANGE = 0x800B;
		private const uint WINEVENT_OUTOFCONTEXT = 0;

		private delegate void WinEventProc(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time);

		[DllImport("user32.dll")]
		private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr module, WinEventProc proc, uint process, uint thread, uint flags);

		[DllImport("user32.dll")]
		private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint process);

		[DllImport("user32.dll")]
		private static extern bool GetClientRect(IntPtr hwnd, out RECT rect);

		[StructLayout(LayoutKind.Sequential)]
		private struct RECT { public int Left, Top, Right, Bottom; }

		private static readonly WinEventProc Proc = OnWinEvent;
		private static readonly Dictionary<IntPtr, Size> TableSizes = new Dictionary<IntPtr, Size>();
		private static readonly HashSet<uint> HookedThreads = new HashSet<uint>();

		/// <summary>
		/// Opens an overlay window owned by the table window at the given area (device independent
		/// units; the gaps are the margins of the area around the table's client area) and puts the
		/// root in it. Returns null when the table window is gone.
		/// </summary>
		public static HwndSource ShowHudBaseOnWindow(IntPtr tableHwnd, FrameworkElement root, Rect area, double gapX, double gapY, bool topmost)
		{
			RECT client;
			if (!GetClientRect(tableHwnd, out client))
				return null;

			var parameters = new HwndSourceParameters("HudBase")
			{
				ParentWindow = tableHwnd,
				WindowStyle = WS_POPUP | WS_VISIBLE,
				ExtendedWindowStyle = WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE | (topmost ? WS_EX_TOPMOST : 0),
				PositionX = (int)area.Left,
				PositionY = (int)area.Top,
				Width = (int)area.Width,
				Height = (int)area.Height,
				UsesPerPixelOpacity = true
			};
			var source = new HwndSource(parameters) { RootVisual = root };

			uint process;
			var thread = GetWindowThreadProcessId(tableHwnd, out process);
			lock (TableSizes)
			{
				TableSizes[tableHwnd] = new Size(client.Right - client.Left, client.Bottom - client.Top);
				// One hook per table thread: every window of that thread reports through it.
				if (HookedThreads.Add(thread))
					SetWinEventHook(EVENT_OBJECT_DESTROY, EVENT_OBJECT_LOCATIONCHANGE, IntPtr.Zero, Proc, process, thread, WINEVENT_OUTOFCONTEXT);
			}
			return source;
		}

		private static void OnWinEvent(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time)
		{
			if (idObject != 0)
				return;
			Size known;
			lock (TableSizes)
			{
				if (!TableSizes.TryGetValue(hwnd, out known))
					return;
				if (eventType == EVENT_OBJECT_DESTROY)
					TableSizes.Remove(hwnd);
			}
			if (eventType == EVENT_OBJECT_DESTROY)
			{
				WindowClosed?.Invoke(hwnd);
				return;
			}
			if (eventType != EVENT_OBJECT_LOCATIONCHANGE)
				return;
			RECT client;
			if (!GetClientRect(hwnd, out client))
				return;
			var size = new Size(client.Right - client.Left, client.Bottom - client.Top);
			if (size != known)
			{
				lock (TableSizes)
				{
					TableSizes[hwnd] = size;
				}
				WindowSizeChanged?.Invoke(hwnd);
			}
			else
				WindowMoved?.Invoke(hwnd);
		}
	}
}
