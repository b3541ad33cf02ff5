/*
 * Subscribes to PsdChanged on the shared event aggregator and fans each event out into one
 * inherited OnDataChanged call per changed filter id.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class FiltersDataChangedEventAggregator : PlayerDataEventAggregator
	{
		public FiltersDataChangedEventAggregator()
		{
			Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(OnDataChanged);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDataChanged(PsdChangedEventArgs e)
		{
			e.ChangedFiltersIds.ForEach(delegate(int x)
			{
				OnDataChanged(e.PlayerAliasKey, x, e.GameType);
			});
		}
	}
}
