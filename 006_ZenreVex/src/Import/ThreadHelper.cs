using System.Threading;

namespace ZenreVex.Import
{
	public static class ThreadHelper
	{
		/// <summary> The calling thread is a single-threaded apartment (a UI thread). </summary>
		public static bool IsSTAThread()
		{
			return Thread.CurrentThread.GetApartmentState() == ApartmentState.STA;
		}
	}
}
