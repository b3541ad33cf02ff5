/*
 * Builds the notes icon element for a stats view. It keeps the view data and context it was given,
 * and each GetRootView call makes a fresh NotesIconManualView. That view is 15 high and at least
 * 20 wide, and its view model is built from the player key, game type option and context.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class NotesIconViewLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewData statisticsViewData;

		private readonly StatisticsViewContext statisticsViewContext;

		public NotesIconViewLogical(StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext)
		{
			this.statisticsViewData = statisticsViewData;
			this.statisticsViewContext = statisticsViewContext;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			return SetProperties(new NotesIconManualView
			{
				DataContext = new NotesIconManualViewModel(statisticsViewData.PlayerAliasKey, statisticsViewData.GameTypeOption, statisticsViewContext),
				Height = 15.0,
				MinWidth = 20.0
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return "NI";
		}
	}
}
