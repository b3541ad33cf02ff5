/*
 * Lays out the header of a hand review as a grid. The top two rows hold the game type title and a
 * caption with the player count, date, room and, for IsZoom games, the room's GetZoomName. Below
 * these is one row per player with position, nickname, stack in currency, stack in bb and,
 * optionally, VPIP/PFR. Nothing is built until Populate runs. Clicking a nickname that is not
 * highlighted reports that player's nickname to the observer, which may be null.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public class HandPlotHeaderView : Grid
	{
		private readonly HandPlotInfo hand;
		private readonly HandPlotOptions options;
		private readonly IHandPlotViewStateObserver observer;

		public HandPlotHeaderView(HandPlotInfo hand, HandPlotOptions options, IHandPlotViewStateObserver observer)
		{
			this.hand = hand;
			this.options = options;
			this.observer = observer;
		}

		/// <summary>
		/// Columns are 0 position, 1 nickname (the only star-width column), 2 currency stack, 3 bb
		/// stack, 4 dot, 5 VPIP/PFR. The title and caption span six columns. Each call appends more
		/// rows and children.
		/// </summary>
		public void Populate()
		{
			int rowIndex;
			var isHighlitedPlayer = false;
			TextBlock playerTextBlock;

			this.AddRowsAutoHeight(2);
			this.AddColumn(GridUnitType.Auto, 1);
			this.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1, GridUnitType.Star),
			});
			this.AddColumn(GridUnitType.Auto, 1);
			this.AddColumn(GridUnitType.Auto, 1);
			this.AddColumn(GridUnitType.Auto, 1);
			this.AddColumn(GridUnitType.Auto, 1);
			this.AddTextBlock(hand.GameTypeString, HandPlotView.TitleFont, 0, 0, 6, 1);
			this.AddTextBlock($"{hand.PlayersCount} {HandPlot.Player}{LanguageHelper.GetNumericSuffix(hand.PlayersCount, NumericStringKeys.Players, ConfigLanguage.I.Language)}, {hand.DatePlayed.ToString(DateTimeHelper.Format_dd_mmmm_yyyy_H_mm_ss)}{(hand.GameType.IsZoom ? ", " + hand.Room.GetZoomName() : "")}, {hand.Room}", HandPlotView.CaptionFont, 0, 1, 6, 1)
				.AlignLeftTop();

			var dockPanel = new DockPanel
			{
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Left,
			};

			this.AddChild(dockPanel, 2, 0, 0, 4, 2);
			// A 12-pixel spacer row separates the caption from the player rows that follow.
			this.AddRow(GridUnitType.Pixel, 12);
			var playersList = hand.Players.ToList();
			// The key is 0 for a straddle and the negated enum value otherwise. Values 1 and 3 get
			// keys -1 and -3, so the order reverses the enum order. The straddle's key does not
			// depend on its own enum value.
			playersList.SortBy(x => x.Position == Positions.Straddle ? 0 : -(int)x.Position);

			foreach (var player in playersList)
			{
				var playerString = GetNicknameText(options, player, hand);
				// An explicit HighlightedPlayer wins; without one, the hero is the highlighted
				// player.
				isHighlitedPlayer = options.HighlightedPlayer != null ? player.Nickname == options.HighlightedPlayer : player.IsHero;
				this.AddRowAutoHeight();
				// The row just added is the last one, so its index is Count - 1.
				rowIndex = RowDefinitions.Count - 1;
				this.AddTextBlock(player.Position.ToPosAbbr(hand.GameType.TableSize), isHighlitedPlayer ? HandPlotView.HighlightedTextFont : HandPlotView.SecondaryTextFont, 0, rowIndex, 1, 1);

				// Unhighlighted names show the hero tag in the same secondary font.
				if (!isHighlitedPlayer)
				{
					if (player.IsHero)
					{
						playerString += $" ({"Hero".HandPlotViewLoc()})";
					}

					playerTextBlock = this.AddTextBlock(playerString, HandPlotView.SecondaryTextFont, 1, rowIndex, 1, 1).WithMargin(16, 0, 0, 0);
				}
				else
				{
					// Highlighted names use an empty TextBlock. For the hero it gets two runs, so
					// the nickname and the tag can use different fonts.
					playerTextBlock = this.AddChild(new TextBlock(), 1, rowIndex, 0, 1, 1).WithMargin(16, 0, 0, 0);

					if (player.IsHero)
					{
						playerTextBlock.WithInlines(
							new Run
							{
								Text = playerString,
							}.WithFontOptions(HandPlotView.HighlitedNicknameFont),
							new Run
							{
								Text = $" ({"Hero".HandPlotViewLoc()})",
							}.WithFontOptions(HandPlotView.HighlightedTextFont));
					}
					else
					{
						playerTextBlock.Text = playerString;
						playerTextBlock.WithFontOptions(HandPlotView.HighlitedNicknameFont);
					}
				}

				// Only unhighlighted names are clickable. The click reports the real nickname even
				// when the shown text is a position label.
				if (!isHighlitedPlayer)
				{
					playerTextBlock.MouseLeftButtonDown += (s, e) => observer?.OnPlayerHighlighted(player.Nickname);
					playerTextBlock.Cursor = Cursors.Hand;
				}

				this.AddTextBlock($"{hand.Currency.ToAbbreviation()}{player.Stacksize.Rounded(2).ToInvariantString()}", HandPlotView.TextFont, 2, rowIndex, 1, 1)
					.WithMargin(20, 0, 0, 0);
				this.AddTextBlock($"{player.StacksizeInBb.RoundAmountInBb().ToInvariantString()} bb", HandPlotView.SecondaryTextFont, 3, rowIndex, 1, 1).WithMargin(16, 0, 0, 0);

				// Stats are skipped when ShowStats is off or VPIP is almost zero. Both figures use
				// Rounded(0).
				if (options.ShowStats && !player.Vpip.IsAlmostZero())
				{
					this.AddTextBlock("·", HandPlotView.SecondaryTextFont, 4, rowIndex, 1, 1).WithMargin(8, 0, 0, 0);
					this.AddTextBlock($"{player.Vpip.Rounded(0)}/{player.Pfr.Rounded(0)}", HandPlotView.SecondaryTextFont, 5, rowIndex, 1, 1).WithMargin(8, 0, 0, 0);
				}
			}

			// Only direct TextBlock children get this. With FontSize 14, LineHeight becomes 21.
			foreach (var child in this.Children.OfType<TextBlock>())
			{
				child.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
				child.LineHeight = child.FontSize + 7;
			}
		}

		/// <summary>
		/// Returns the nickname, or with HideNicknames set, the localized "Player on" text followed
		/// by the position abbreviation for the table size.
		/// </summary>
		public static string GetNicknameText(HandPlotOptions options, PlayerHandPlotInfo player, HandPlotInfo hand)
		{
			if (!options.HideNicknames)
			{
				return player.Nickname;
			}
			else
			{
				return "Player on".HandPlotViewLoc() + " " + player.Position.ToPosAbbr(hand.GameType.TableSize);
			}
		}
	}
}
