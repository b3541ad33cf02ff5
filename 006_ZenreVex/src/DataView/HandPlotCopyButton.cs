/*
 * Button that copies one hand's history text to the clipboard when clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class HandPlotCopyButton : Button
	{
		private readonly HandPlotInfo hand;

		public HandPlotCopyButton(HandPlotInfo hand)
		{
			this.hand = hand;
			Content = ZenreVex.Properties.Poker.CopyHandHistory;
			// base.Click names the inherited event, because the private Click method below hides
			// that name in this class.
			base.Click += (s, e) => Click();
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}

		private void Click()
		{
			ClipboardHelper.Copy(hand.HandHistory);
		}
	}
}
