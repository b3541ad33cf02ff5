using System;
using System.Collections.Generic;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	public interface IHandsOnTableProvider
	{
		/// <summary> The hands auto-imported from a table window, newest first; null when none. </summary>
		List<Hand> GetLastHandsOnTable(IntPtr tableHwnd);
	}

	/// <summary>
	/// Keeps the auto-imported hands of each table window, found from the hand's table name.
	/// </summary>
	public class HandsOnTableProvider : IHandsOnTableProvider
	{
		private readonly Dictionary<IntPtr, List<Hand>> handsOnTables = new Dictionary<IntPtr, List<Hand>>();

		public HandsOnTableProvider()
		{
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
		}

		public List<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
		{
			lock (handsOnTables)
			{
				return handsOnTables.TryGetValue(tableHwnd, out List<Hand> hands) ? new List<Hand>(hands) : null;
			}
		}

		private void OnHandAutoImported(Hand hand)
		{
			IntPtr tableHwnd = hand.TableHwnd != IntPtr.Zero ? hand.TableHwnd : Workflow.Get<FindTableHelper>().FindTable(hand);
			if (tableHwnd == IntPtr.Zero)
				return;

			lock (handsOnTables)
			{
				if (!handsOnTables.TryGetValue(tableHwnd, out List<Hand> hands))
				{
					hands = new List<Hand>();
					handsOnTables.Add(tableHwnd, hands);
				}
				hands.Insert(0, hand);
			}
		}
	}
}
