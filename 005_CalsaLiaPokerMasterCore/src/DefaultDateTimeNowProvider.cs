/*
 * Supplies the current local time through IDateTimeNowProvider, reading DateTime.Now on each
 * access.
 */
using System;
using System.Runtime.CompilerServices;

namespace CalsaLia.PokerMasterCore
{
	public class DefaultDateTimeNowProvider : IDateTimeNowProvider
	{
		public DateTime DateTimeNow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return DateTime.Now; }
		}
	}
}
