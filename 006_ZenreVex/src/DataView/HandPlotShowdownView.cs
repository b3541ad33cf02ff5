/*
 * Builds the panel for a hand's showdown or result. It shows a title, then a two-column grid with
 * one bordered cell per player result, filled left to right and row by row. Each cell shows the
 * pocket cards, if known, beside a stack of nickname, hand value and won or lost amount. Clicking
 * a nickname that is not highlighted reports that player to the observer. The constructor only
 * stores its arguments, so Populate must be called to build any content.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Common.Helpers;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	public class HandPlotShowdownView : StackPanel
	{
		private readonly HandPlotInfo hand;
		private readonly HandPlotOptions options;
		private readonly IHandPlotViewStateObserver onHighlightListener;

		public HandPlotShowdownView(HandPlotInfo hand, HandPlotOptions options, IHandPlotViewStateObserver onHighlightListener)
		{
			this.hand = hand;
			this.options = options;
			this.onHighlightListener = onHighlightListener;
		}

		public void Populate()
		{
			var titleLabel = new TextBlock { Text = (hand.Showdown.HasShowdown ? "Showdown" : "Result").HandPlotViewLoc().ToUpper() };
			titleLabel.WithFontOptions(HandPlotView.TitleFont);
			Children.Add(titleLabel);

			var balanceGrid = new Grid().WithMargin(0, 12, 0, 0);
			Children.Add(balanceGrid);
			balanceGrid.AddColumn();
			balanceGrid.AddColumn();
			for (var i = 0; i < hand.Showdown.PlayerResults.Count; i++)
			{
				var p = hand.Showdown.PlayerResults[i];
				// A row is added at each even index. With three results, indices 0 and 1 fill row
				// 0 and index 2 takes the left column of row 1.
				if (i % 2 == 0)
					balanceGrid.AddRow();
				var border = new Border();
				balanceGrid.AddChild(border, i % 2, balanceGrid.RowDefinitions.Count - 1);
				// Only inner dividers are drawn: a left edge in the right column, a top edge below
				// the first row, a right edge in the left column unless there is only one result,
				// and a bottom edge unless the cell is in the last row. With three results this
				// gives (0,0,1,1), (1,0,0,0) and (0,1,1,0).
				border.BorderThickness = new Thickness(i % 2 == 0 ? 0 : 1, i / 2 == 0 ? 0 : 1, i % 2 == 1 || hand.Showdown.PlayerResults.Count == 1 ? 0 : 1, i + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 1);
				border.BorderBrush = "#2F2F2F".ToBrush();
				// The padding keeps content 20 or 23 units away from each divider set above, and
				// adds none on the outer sides.
				border.Padding = new Thickness(i % 2 == 0 ? 0 : 23, i / 2 == 0 ? 0 : 20, i % 2 == 1 ? 0 : 20, i + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 20);
				var panel = new StackPanel();
				border.Child = panel;
				PopulateBalanceCell(p, panel);
			}
		}

		private StackPanel PopulateBalanceCell(PlayerResultHandPlotInfo p, StackPanel playerPanel)
		{
			StackPanel tagsPanel;

			// When the cards are unknown, the text stacks straight into the cell panel, which
			// keeps its default vertical orientation.
			if (p.HasKnownCards)
			{
				playerPanel.Orientation = Orientation.Horizontal;
				playerPanel.AddChild(HandPlotView.CreateCardsView(p.PocketCards).WithMargin(0, 5, 0, 0)).AlignLeftTop();
				tagsPanel = playerPanel.AddChild(new StackPanel()).WithMargin(8, 0, 0, 0);
			}
			else
				tagsPanel = playerPanel;

			var isHighlitedPlayer = options.HighlightedPlayer == p.Nickname;
			var player = hand.GetPlayer(p.Nickname);
			// The hero gets a fixed localized label. Other players use the header view's nickname
			// formatting.
			var nickname = player.IsHero ? "Hero".HandPlotViewLoc() : HandPlotHeaderView.GetNicknameText(options, player, hand);
			var nicknameTextBlock =
				tagsPanel.AddChild(new TextBlock { Text = nickname })
					.WithFontOptions(isHighlitedPlayer ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);
			if (p.HandValue.HasValue)
			{
				tagsPanel.AddChild(new TextBlock { Text = p.HandValue.ToString().HandPlotViewLoc() }.WithFontOptions(HandPlotView.CaptionFont));
			}

			// The nickname that is already highlighted gets no click handler and no hand cursor.
			if (!isHighlitedPlayer)
			{
				nicknameTextBlock.MouseLeftButtonDown +=
					(s, e) => onHighlightListener.OnPlayerHighlighted(p.Nickname);
				nicknameTextBlock.Cursor = Cursors.Hand;
			}


			var text = (p.IsWinner ? "Won" : "Lost").HandPlotViewLoc();
			// A near-zero amount shows only the word Won or Lost. Otherwise the absolute amount is
			// appended, and the word carries the sign. For example, -3 with a big blind of 0.5
			// becomes 6 bb before RoundAmountInBb.
			if (!p.AmountWon.IsAlmostZero())
			{
				if (options.AmountsInBigBlinds)
					text += " " + (Math.Abs(p.AmountWon) / hand.GameType.BBAmount).RoundAmountInBb().ToInvariantString() + " bb";
				else
					text += " " + hand.Currency.ToAbbreviation() + Math.Abs(p.AmountWon).Rounded(2).ToInvariantString();
			}
			tagsPanel.AddTextBlock(text).WithFontOptions(p.IsWinner ? HandPlotView.WonTextFont : HandPlotView.LostTextFont);

			// Only the TextBlock children get a fixed line height of font size plus 5, for example
			// 17 for a 12-point font.
			foreach (var textBlock in tagsPanel.Children.OfType<TextBlock>())
			{
				textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
				textBlock.LineHeight = textBlock.FontSize + 5;
			}
			return playerPanel;
		}
	}
}
