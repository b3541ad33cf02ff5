using System.Windows;
using System.Windows.Controls;
using Common.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Copies the raw hand history text of the shown hand to the clipboard.
	/// </summary>
	public class HandPlotCopyButton : Button
	{
		private readonly HandPlotInfo hand;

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
