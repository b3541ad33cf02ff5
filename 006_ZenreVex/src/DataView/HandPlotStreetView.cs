/*
 * Renders one street of a hand review from the street's data plus the whole hand, which supplies
 * currency, hero cards, player lookup and big blind size. Populate draws a 1-pixel separator, sets
 * a dark background and builds a grid holding the title, caption and cards. It then writes every
 * action as runs into a single TextBlock. Options switch between currency and big blinds, hidden
 * nicknames, bet sizes and compact or expanded action lists. Clicking a nickname that is not
 * highlighted calls the observer with the real nickname.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Builds one street section of the hand review: a title row with street name, player count and
	/// pot, then cards, then one wrapped line of actions (a line for each action in the expanded
	/// layout).
	/// </summary>
	public class HandPlotStreetView : StackPanel
	{
		/// <summary>
		/// Data for this street only; handInfo is the whole hand it belongs to.
		/// </summary>
		private readonly StreetHandPlotInfo hand;
		private readonly HandPlotOptions options;
		private readonly IHandPlotViewStateObserver observer;
		private readonly HandPlotInfo handInfo;

		public HandPlotStreetView(StreetHandPlotInfo hand, HandPlotOptions options, HandPlotInfo handInfo, IHandPlotViewStateObserver observer)
		{
			this.hand = hand;
			this.options = options;
			this.handInfo = handInfo;
			this.observer = observer;
		}

		/// <summary>
		/// Each call appends a separator and another content panel to Children.
		/// </summary>
		public void Populate()
        {
            Children.Add(new Separator
            {
                Background = "#424242".ToBrush(),
                Height = 1,
            });
            var streetBackground = "#2C2C2C".ToBrush();
            Background = streetBackground;
            var main = new StackPanel { Margin = new Thickness(20, 12, 20, 12) };
            Children.Add(main);
            var streetGrid = new Grid();
            main.Children.Add(streetGrid);
            // Column 0 holds title and caption. Column 1 is star-width and holds the cards,
            // spanning both rows.
            streetGrid.AddColumn(GridUnitType.Auto, 1);
            streetGrid.AddColumn(GridUnitType.Star, 1);
            streetGrid.AddRows(2);
            streetGrid.AddTextBlock(hand.Street.ToString().HandPlotViewLoc().ToUpper(), HandPlotView.TitleFont, 0, 0, 1, 1);
            // Big-blind mode shows PotInBb rounded by RoundAmountInBb. Otherwise it shows the
            // currency abbreviation and Pot rounded to 2 decimals.
            var potSizeString = options.AmountsInBigBlinds ? hand.PotInBb.RoundAmountInBb().ToInvariantString() : handInfo.Currency.ToAbbreviation() + hand.Pot.Rounded(2).ToInvariantString();
            streetGrid.AddTextBlock($"{hand.PlayersCount} {"player".HandPlotViewLoc()}{LanguageHelper.GetNumericSuffix(hand.PlayersCount, NumericStringKeys.Players, ConfigLanguage.I.Language)}, {potSizeString}", HandPlotView.CaptionFont, 0, 1, 1, 1);

            // Preflop has no board, so this shows the hero's cards on the left and an image docked
            // right.
            if (hand.Street == Streets.Preflop)
            {
                var playerCardsPanel = new DockPanel();
                streetGrid.Add(playerCardsPanel.WithMargin(32, 0, 0, 0), 1, 0, 0, 1, 2);
                var playerCardsString = handInfo.GetHerosCards();

                // When GetHerosCards returns null, the panel holds only the image.
                if (playerCardsString != null)
                {
                    var playerCardsView = HandPlotView.CreateCardsView(playerCardsString);
                    playerCardsPanel.Children.Add(playerCardsView.AlignLeftCenter());
                    DockPanel.SetDock(playerCardsView, Dock.Left);
                }

                var notationImage = new Image
                {
                    Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/h2n-logo-handview_preview.png")),
                    Width = 106,
                    Height = 22,
                }
                    .AlignRightCenter()
                    .WithMargin(32, 0, 0, 0);
                playerCardsPanel.Children.Add(notationImage);
                DockPanel.SetDock(notationImage, Dock.Right);
            }
            else
            {
                streetGrid.Add(HandPlotView.CreateCardsView(hand.Board).WithMargin(32, 0, 0, 0), 1, 0, 0, 1, 2);
            }

            // The expanded layout opens each run of folds into its single folds.
            var actions = options.IsExpandedView
                ? hand.Actions?.SelectMany(x => x is MultipleFoldsActionHandPlotInfo folds ? folds.FoldActions.Cast<IActionHandPlotInfo>() : new[] { x }).ToList()
                : hand.Actions;

            // A null or empty action list fails this test, so no action text block is added.
            if (actions?.Count > 0)
            {
                // One TextBlock holds all actions, so in compact mode they wrap as a single
                // paragraph.
                var streetActionsTextBlock = new TextBlock
                {
                    TextWrapping = TextWrapping.Wrap,
                    LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
                    LineHeight = HandPlotView.TextFont.FontSize + 7,
                }.WithMargin(0, 12, 0, 0);

                main.Children.Add(streetActionsTextBlock);

                for (var rowIndex = 0; rowIndex < actions.Count; rowIndex++)
                {
                    var action = actions[rowIndex];
                    // Only the last action gets no trailing separator, so the list reads as one
                    // comma-separated sentence; in the expanded layout each action has a line of
                    // its own.
                    var separator = rowIndex == actions.Count - 1 ? "" : options.IsExpandedView ? "\n" : ", ";

                    switch (action)
                    {
                        // Runs of folds reach here only in compact mode, since expanded mode has
                        // already split them. The count uses the Players suffix keys.
                        case MultipleFoldsActionHandPlotInfo multipleFoldsAction:
                        {
                            streetActionsTextBlock.AddRun(
                                $"{multipleFoldsAction.FoldsCount} {"fold".HandPlotViewLoc().ToLower()}{LanguageHelper.GetNumericSuffix(multipleFoldsAction.FoldsCount, NumericStringKeys.Players, ConfigLanguage.I.Language)}{separator}",
                                HandPlotView.SecondaryTextFont);
                            continue;
                        }
                        case SingleActionHandPlotInfo singleAction:
                        {
                            var playerNickname = singleAction.Nickname;

                            // With HideNicknames set, the hero shows as "Hero" and everyone else
                            // by position. This relies on GetPlayer finding the action's nickname.
                            if (options.HideNicknames)
                            {
                                var player = handInfo.GetPlayer(playerNickname);
                                playerNickname = player.IsHero ? "Hero".HandPlotViewLoc() : player.Position.ToPosAbbr(handInfo.GameType.TableSize);
                            }

                            var amountString = string.Empty;

                            // Zero amounts and disabled sizings leave amountString empty. In bb
                            // mode, 3.00 with BBAmount 0.50 gives 6 before RoundAmountInBb.
                            if (!singleAction.Amount.IsAlmostZero() && options.ShowBetSizings)
                            {
                                amountString = options.AmountsInBigBlinds
                                    ? (singleAction.Amount / handInfo.GameType.BBAmount).RoundAmountInBb().ToInvariantString() + " bb"
                                    : $"{handInfo.Currency.ToAbbreviation()}{singleAction.Amount.Rounded(2).ToInvariantString()}";

                                // The all-in note is added only when an amount is shown.
                                if (singleAction.IsAllin)
                                {
                                    amountString += " " + "and is all-in".HandPlotViewLoc();
                                }
                            }

                            // The verb is built from the enum name and then used as a localization
                            // key; Raise becomes "Raises to".
                            var actionText = singleAction.Type.ToString() + "s";

                            if (singleAction.Type == ActionTypes.Raise)
                            {
                                actionText += " to";
                            }

                            actionText = actionText.HandPlotViewLoc();

                            // Highlighting compares real nicknames, so it still works when
                            // nicknames are hidden.
                            var isHighlited = options.HighlightedPlayer == singleAction.Nickname;
                            var nicknameRun = streetActionsTextBlock.AddRun(playerNickname, isHighlited ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);

                            if (!isHighlited)
                            {
                                nicknameRun.MouseLeftButtonDown += (s, e) => observer?.OnPlayerHighlighted(singleAction.Nickname);
                                nicknameRun.Cursor = Cursors.Hand;
                            }

                            // The action run shares the highlight state with the nickname run and
                            // carries the separator.
                            streetActionsTextBlock.AddRun($" {actionText} {amountString}{separator}", isHighlited ? HandPlotView.HighlightedTextFont : HandPlotView.TextFont);
                            break;
                        }
                    }
                }
            }
        }
	}
}
