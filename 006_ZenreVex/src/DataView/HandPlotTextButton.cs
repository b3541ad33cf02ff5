/*
 * A button shows the hand's history text through the IShowHandHistoryService resolved from
 * Workflow, then copies that same text to the clipboard on every click.
 */
using System.Windows.Controls;
using Common;
using Common.Helpers;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
	public class HandPlotTextButton : Button
	{
		private readonly HandPlotInfo hand;

		public HandPlotTextButton(HandPlotInfo hand)
		{
			this.hand = hand;
			Content = ZenreVex.Properties.Poker.HandHistory;
			Click += (s, e) => GetTextExecute();
		}

		private void GetTextExecute()
		{
			Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HandHistory, false);
			ClipboardHelper.Copy(hand.HandHistory);
		}
	}
}
