/*
 * Runs actions on the UI dispatcher read from Application.Current when the class is initialized;
 * with no application at that time the field stays null, nothing is queued and the methods return
 * null or false.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public class DispatcherHelper
	{
		public static Dispatcher Dispatcher = Application.Current?.Dispatcher;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DispatcherOperation Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal) => Dispatcher?.BeginInvoke(priority, action);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DispatcherOperation InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			Thread thread = Dispatcher?.Thread;
			// On the dispatcher's own thread the action runs at once and null is returned; from
			// any other thread it is queued without waiting.
			if (thread == Thread.CurrentThread)
			{
				action();
				return null;
			}
			return Dispatcher?.BeginInvoke(priority, action);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsMainThread() => Dispatcher?.Thread == Thread.CurrentThread;
	}
}
