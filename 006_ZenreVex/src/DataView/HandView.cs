/*
 * Builds a WPF row that shows one poker hand: the focused player's hole cards, the actions on each
 * street, each board reached with its pot, and a right-hand area with the blinds, the date,
 * buttons, a quick-note menu and a marked label. The constructor reads the props and config and
 * asks a static provider whether the hand is marked. It then calls UpdateView, which creates the
 * left panel in column 1 and the right grid in column 2. After that it adds buttons to the
 * right-hand panel, fills the quick-note menu, builds the context menu and hooks dragging.
 * UpdateView must run before ShowQuickNoteMenu and AddMarkedFlag, because it creates
 * _quickNoteMenuContent and _gridOfRight, which those methods fill.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView.Controls;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
	public class HandView : Grid
	{
		/// <summary>
		/// Kept whole because the context menu commands and the hand-plot button pass it on to the
		/// hand-plot and replayer services.
		/// </summary>
		private readonly HandViewProps _props;

		/// <summary>
		/// Static, so one cache is shared by every HandView; it is passed to WithFontOptions for
		/// the action runs.
		/// </summary>
		public static BrushCache PositionsBrushCache;

		public static Brush SeparatorBrush;

		private Hand _hand;

		/// <summary>
		/// Matched by plain string equality against each action's Nickname to pick the font size,
		/// bold and underline, and to decide where the effective stack is shown.
		/// </summary>
		private string _playrInFocus;

		private string _filterGroupAbbr;

		private readonly ConfigHandView _config;

		/// <summary>
		/// The marked state currently on screen; OnIsMarkedChanged compares against it so the label
		/// is added or removed only when the state really changes.
		/// </summary>
		private bool _isMarked = false;

		/// <summary>
		/// Resolved once for all instances in the static constructor; the constructor treats a null
		/// provider as "not marked".
		/// </summary>
		private static readonly IMarkedHandsProvider _markedHandsProvider;

		/// <summary>
		/// Created in the constructor and placed in column 0 of _gridOfRight by UpdateView; the
		/// hand-plot and auto-replay buttons are added to it afterwards.
		/// </summary>
		private readonly StackPanel _stackPanelForQuickNoteMenu;

		/// <summary>
		/// Starts collapsed inside the left panel; ShowQuickNoteMenu puts the menu into it and
		/// makes it visible.
		/// </summary>
		private ContentControl _quickNoteMenuContent;

		/// <summary>
		/// Created lazily by MarkedHandLabel, and the one instance is reused, so unmarking removes
		/// the very element that marking added.
		/// </summary>
		public FrameworkElement _markedHandLabel;

		/// <summary>
		/// Right-hand grid with two auto-width columns: column 0 holds the quick-note panel, and
		/// column 1 holds either the date alone or the blinds and the date.
		/// </summary>
		private Grid _gridOfRight;

		public Hand Hand
		{
			get
			{
				return _hand;
			}
			set
			{
				_hand = value;
			}
		}

		public string PlayrInFocus
		{
			get
			{
				return _playrInFocus;
			}
			set
			{
				_playrInFocus = value;
			}
		}

		public string FilterGroupAbbr
		{
			get
			{
				return _filterGroupAbbr;
			}
			set
			{
				_filterGroupAbbr = value;
			}
		}

		/// <summary>
		/// Falls back to the shared ConfigHandView.I when the props context supplied no config.
		/// </summary>
		private ConfigHandView Config => _config ?? ConfigHandView.I;

		public FrameworkElement MarkedHandLabel => _markedHandLabel ?? (_markedHandLabel = new MarkedHandLabelView());

		static HandView()
		{
			PositionsBrushCache = new BrushCache();
			SeparatorBrush = "#26ffffff".ToBrush();
			// May resolve to null; the constructor guards against that when it reads the marked
			// state.
			_markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();
		}

		/// <summary>
		/// Column 0 is empty, column 1 holds the cards, board and actions and stretches, column 2
		/// holds the right part (quick-note panel, blinds, date, marked label).
		/// </summary>
		public HandView(HandViewProps props)
		{
			_props = props;
			_config = props.Context.Config;
			Hand = props.Hand;
			// An alias has no single nickname: its player in this hand comes from the provider.
			PlayrInFocus = props.Heroname ?? props.Context.IFocusedPlayerProvider?.GetFocusedPlayer(props.Hand).Nickname;
			FilterGroupAbbr = props.Group?.Abbreviation;
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			_stackPanelForQuickNoteMenu = new StackPanel
			{
				Orientation = Orientation.Horizontal
			}.AlignRightCenter();
			// Read once here, so UpdateView can draw the label for a hand that was already marked.
			_isMarked = _markedHandsProvider != null && _markedHandsProvider.IsHandMarked(Hand);
			UpdateView();
			// These buttons still appear although UpdateView has already run, since the panel they
			// go into is already in _gridOfRight; the hand-plot button comes first and the
			// auto-replay button sits to its right.
			AddHandPlotButton();
			if (Config.AutoReplay)
				_stackPanelForQuickNoteMenu.Children.Add(new HandViewAutoReplayButton(_props).AlignToCenter());
			if (PlayrInFocus != null)
			{
				// The menu is shown only when a focused player is known; its key is built from
				// that nickname and the hand's room.
				ShowQuickNoteMenu(props.Context.NoteGroups, PlayrInFocus.ToPlayerAliasKey(Hand.Room));
			}
			BuildMenu(Hand);
			StartDragEvent.AddPreviewDragInitiatedHandler(this, OnPreviewDragInitiated);
		}

		public HandView(Hand hand, string heroNickname)
			: this(HandViewProps.Create(hand).Player(heroNickname).Build())
		{
		}

		private void OnPreviewDragInitiated(object a, RoutedEventArgs c)
		{
			try
			{
				// The drag payload is the Hand wrapped in a DragInfo; marking the event handled
				// keeps it from being processed further.
				DragDrop.DoDragDrop(this, new DragInfo().AddData(Hand), DragDropEffects.All);
				c.Handled = true;
			}
			catch (Exception ex)
			{
				// Failures are logged as warnings and not rethrown, so a failed drag does not
				// break the view.
				LogSessions.Main.LogExceptionUnique("in HandView.OnPreviewDragInitiated", ex, null, Gurock.SmartInspect.Level.Warning);
			}
		}

		public void UpdateView()
		{
			// Null when there is no focused player or the player is not found in the hand; in that
			// case no hole cards and no above/under group label are drawn.
			List<Card> list = GetHeroCards();
			Background = Config.BackgroundColor.ToBrush();
			StackPanel stackPanel = this.AddChild(new StackPanel
			{
				Orientation = Orientation.Horizontal
			}, 1).WithMargin(0.0, 8.0, 8.0, 8.0);
			ContentControl contentControl = new ContentControl
			{
				Visibility = Visibility.Collapsed
			};
			// Added first, so the quick-note menu, once shown, is the leftmost item in the row.
			stackPanel.AddChild(_quickNoteMenuContent = contentControl.WithMargin(4.0, 0.0, 0.0, 0.0));
			// In this position the group name wraps: CreateGroupTextBlock(true) puts each
			// space-separated word on its own line.
			if (Config.IsGroupToTheLeftOfCards && FilterGroupAbbr != null)
			{
				stackPanel.Children.Add(CreateGroupTextBlock(true).WithMargin(4.0, 0.0, 0.0, 0.0).AlignLeftCenter());
			}
			if (Config.ShowBlindsLevelBeforeCards)
			{
				stackPanel.Children.Add(CreateBlindsView().WithMargin(8.0, 0.0, 0.0, 0.0).AlignLeftCenter());
			}
			if (list != null)
			{
				// The group is stacked above or below the hole cards only when there are hole
				// cards to stack it with.
				if (FilterGroupAbbr != null && (Config.IsGroupAboveBoardCards || Config.IsGroupUnderBoardCards))
				{
					if (Config.IsGroupAboveBoardCards)
					{
						stackPanel.Children.Add(new StackPanel().WithChildren(CreateGroupTextBlock().AlignLeftCenter(), CreateCardsView(list).WithMargin(0.0, 8.0, 0.0, 0.0)).WithMargin(8.0, 0.0, 0.0, 0.0).AlignLeftCenter());
					}
					else if (Config.IsGroupUnderBoardCards)
					{
						stackPanel.Children.Add(new StackPanel().WithChildren(CreateCardsView(list).AlignToLeft(), CreateGroupTextBlock().WithMargin(0.0, 8.0, 0.0, 0.0).AlignToLeft()).AlignLeftCenter());
					}
				}
				else
				{
					stackPanel.Children.Add(CreateCardsView(list).WithMargin(8.0, 0.0, 0.0, 0.0));
				}
			}
			if (_props.Hand.SomebodyDidVip)
			{
				CreateActionsOnStreet(Streets.Preflop, stackPanel);
			}
			else
			{
				stackPanel.AddTextBlock("Everyone folded preflop").AlignLeftCenter().WithForeground(Config.InfoColor).WithMargin(16.0, 0.0, 0.0, 0.0).WithOpacity(0.8);
			}
			// Streets are compared by enum order, so a hand that ended on the turn draws the flop
			// and the turn but not the river.
			if (Hand.LastStreet >= Streets.Flop)
			{
				CreateStreet(Streets.Flop, stackPanel);
			}
			if (Hand.LastStreet >= Streets.Turn)
			{
				CreateStreet(Streets.Turn, stackPanel);
			}
			if (Hand.LastStreet >= Streets.River)
			{
				CreateStreet(Streets.River, stackPanel);
			}
			_gridOfRight = this.AddChild(new Grid().AddColumns(2, GridLength.Auto), 2).WithMargin(2.0, 0.0, 8.0, 0.0);
			_gridOfRight.Children.Add(_stackPanelForQuickNoteMenu.WithMargin(0.0, 0.0, 0.0, 0.0));
			// When the blinds are already shown before the cards, the right side shows only the
			// date, whatever DisplayDatePlayed says; otherwise it shows the blinds on top and the
			// date below only when DisplayDatePlayed is set.
			if (Config.ShowBlindsLevelBeforeCards)
			{
				_gridOfRight.AddChild(CreateDateTextBlock().AlignRightCenter(), 1);
			}
			else
			{
				_gridOfRight.AddChild(new StackPanel().AlignRightCenter().WithChildren(CreateBlindsView().AlignLeftTop(), _props.Options.DisplayDatePlayed ? CreateDateTextBlock().AlignLeftBottom() : null), 1);
			}
			if (_isMarked)
			{
				AddMarkedFlag();
			}
		}

		public void CreateStreet(Streets street, StackPanel rootPanel)
		{
			// For a run-it-twice hand, streets after the run-it-twice street are skipped, except
			// the river. For example, if the run-it-twice street is the flop, the turn is not
			// drawn at all, and the river shows both runouts.
			if (Hand.ContainsRunItTwice && Hand.RunItTwiceBoard.RunItTwiceStreet < street && street != Streets.River)
			{
				return;
			}
			// The pot text goes above the board, below it, or beside it to the right, depending on
			// the config; the street's actions always follow.
			if (Config.IsPotAboveBoardCards)
			{
				rootPanel.Children.Add(new StackPanel().WithChildren(CreatePotTextBlock(street).AlignToCenter(), CreateCardsView(Hand, street).WithMargin(15.0, 0.0, 0.0, 0.0).AlignLeftCenter()));
			}
			else if (Config.IsPotUnderBoardCards)
			{
				rootPanel.Children.Add(new StackPanel().WithChildren(CreateCardsView(Hand, street), CreatePotTextBlock(street).AlignToCenter()).WithMargin(15.0, 0.0, 0.0, 0.0).AlignLeftCenter());
			}
			else
			{
				rootPanel.Children.Add(CreateCardsView(Hand, street).WithMargin(15.0, 0.0, 0.0, 0.0).AlignLeftCenter());
				rootPanel.Children.Add(CreatePotTextBlock(street).WithMargin(4.0, 0.0, 0.0, 0.0).AlignLeftCenter());
			}
			CreateActionsOnStreet(street, rootPanel);
		}

		public List<Card> GetHeroCards()
		{
			if (PlayrInFocus == null)
			{
				return null;
			}
			return Hand.FindPlayer(PlayrInFocus)?.ListCards;
		}

		public TextBlock CreateActionTextBlock(ActionInHand action, bool showEffStacksize)
		{
			TextBlock textBlock = new TextBlock
			{
				ToolTip = action.Nickname
			};
			// The amount is joined to the action abbreviation with no space. It is left out when
			// the config hides amounts or when AmountEff is not positive (this includes NaN).
			string amount = ((Config.ToNotShowAmount || !(action.AmountEff > 0.0)) ? null : GetActionAmount(action).ToString(CultureInfo.InvariantCulture));
			textBlock.Inlines.Add(new Run
			{
				Text = action.Type.ToShortAbr() + amount
			}.WithFontOptions(new FontOptions
			{
				FontSize = ((action.Nickname == PlayrInFocus) ? Config.HerosActionFontSize : Config.ActionFontSize),
				Foreground = GetActionForeground(action),
				IsBold = (Config.IsHerosActionBold && action.Nickname == PlayrInFocus),
				IsUnderlined = (action.Nickname == PlayrInFocus)
			}, PositionsBrushCache));
			if (showEffStacksize)
			{
				// The stack is formatted with InstalledUICulture, while the amount uses the
				// invariant culture, so the two can show different decimal separators.
				textBlock.Inlines.Add(new Run
				{
					Text = "(" + GetEffStacksize(action).ToString(CultureInfo.InstalledUICulture) + ")",
					BaselineAlignment = BaselineAlignment.Center
				}.WithFontOptions(new FontOptions
				{
					FontSize = Config.StacksizeFontSize,
					Foreground = Config.PotColor
				}));
			}
			return textBlock;
		}

		public void OnIsMarkedChanged(bool isMarked)
		{
			// The early return keeps the same label from being added twice; WPF throws if an
			// element that already has a parent is added again.
			if (isMarked == _isMarked)
			{
				return;
			}
			_isMarked = isMarked;
			if (isMarked)
			{
				AddMarkedFlag();
			}
			else if (_markedHandLabel != null)
			{
				// Only detached; the cached label is kept so marking again can reuse it.
				_gridOfRight.Children.Remove(_markedHandLabel);
			}
		}

		private void AddMarkedFlag()
		{
			_gridOfRight.AddChild(MarkedHandLabel.AlignRightTop(), 0, 0, 2.0, 2, 1);
		}

		/// <summary>
		/// Values below 5 keep two decimals, and 5 or more are rounded to a whole number.
		/// Math.Round rounds a midpoint to the even number by default, so 6.5 gives 6, 7.5 gives 8,
		/// and 3.456 gives 3.46. The config decides whether amounts are in big blinds.
		/// </summary>
		public double GetActionAmount(ActionInHand action)
		{
			if (Config.AmountInBB)
			{
				if (!(action.AmountEffInBB < 5.0))
				{
					return Math.Round(action.AmountEffInBB);
				}
				return Math.Round(action.AmountEffInBB, 2);
			}
			if (action.AmountEff < 5.0)
			{
				return Math.Round(action.AmountEff, 2);
			}
			return Math.Round(action.AmountEff);
		}

		/// <summary>
		/// Uses the same threshold of 5 as GetActionAmount, but rounds through the Rounded
		/// extension instead of Math.Round.
		/// </summary>
		public double GetEffStacksize(ActionInHand action)
		{
			if (Config.AmountInBB)
			{
				if (!(action.EffStacksizeInBB < 5.0))
				{
					return action.EffStacksizeInBB.Rounded(0);
				}
				return action.EffStacksizeInBB.Rounded(2);
			}
			if (action.EffStacksize < 5.0)
			{
				return action.EffStacksize.Rounded(2);
			}
			return action.EffStacksize.Rounded(0);
		}

		public string GetActionForeground(ActionInHand action)
		{
			// The colour depends on the acting player's table position, looked up from the
			// player's nickname in this hand.
			return Config.GetActionForeground(Hand.FindPlayer(action.Nickname).Position);
		}

		public FrameworkElement CreateCardsView(Hand hand, Streets street)
		{
			// Streets up to and including the run-it-twice street use the ordinary board. The
			// river shows the two runouts as two stacked rows, and any other later street returns
			// an empty element.
			if (!hand.ContainsRunItTwice || street <= hand.RunItTwiceBoard.RunItTwiceStreet)
			{
				return CreateCardsView(hand.GetCardsOnStreet(street));
			}
			if (street == Streets.River)
			{
				// The bottom margin of the first row and the top margin of the second are both
				// CardLeftMargin, which sets the gap between the two runouts.
				return new StackPanel().WithChildren(CreateCardsView(hand.RunItTwiceBoard.RunnedCards1.GetCards()).WithMargin(6.0, 0.0, 0.0, Config.CardLeftMargin), CreateCardsView(hand.RunItTwiceBoard.RunnedCards2.GetCards()).WithMargin(6.0, Config.CardLeftMargin, 0.0, 0.0));
			}
			return new FrameworkElement();
		}

		public FrameworkElement CreateCardsView(List<Card> cards)
		{
			return new StackPanel
			{
				Orientation = Orientation.Horizontal
			}.WithChildren(cards.Select((Card a) => new CardView(a).WithMargin(Config.CardLeftMargin, 0.0, 0.0, 0.0)).ToArray());
		}

		public TextBlock CreatePotTextBlock(Streets street)
		{
			// The pot at the start of the street is rounded to a whole number, and a pot of about
			// zero leaves the text null. For example, a pot of 7.6 shows as "8", or as "(8)" when
			// the config puts the pot in brackets.
			double pot = (Config.AmountInBB ? Math.Round(Hand.GetStreetData(street).InitialPotInBB) : Math.Round(Hand.GetStreetData(street).InitialPot));
			return new TextBlock
			{
				Text = (pot.IsAlmostZero() ? null : (Config.IsPotInScopes ? ("(" + pot + ")") : pot.ToString(CultureInfo.InvariantCulture)))
			}.WithFontOptions(new FontOptions
			{
				FontSize = Config.PotFontSize,
				Foreground = Config.PotColor
			});
		}

		public TextBlock CreateGroupTextBlock(bool isWrapping = false)
		{
			TextBlock textBlock = new TextBlock();
			// In wrapping mode the name is split on spaces and the parts are joined with newlines
			// through AggregateToStr.
			textBlock.Text = (isWrapping ? FilterGroupAbbr.Split(' ').AggregateToStr("\n") : FilterGroupAbbr);
			textBlock.TextWrapping = (isWrapping ? TextWrapping.Wrap : TextWrapping.NoWrap);
			return textBlock.WithFontOptions(new FontOptions
			{
				FontSize = Config.GroupFontSize,
				Foreground = Config.GroupColor
			});
		}

		public FrameworkElement CreateActionsOnStreet(Streets street, StackPanel parentPanel)
		{
			StreetData streetData = Hand.GetStreetData(street);
			// For the street whose enum value is 0, straddle posts are dropped; every other street
			// uses its action list as it is.
			List<ActionInHand> list = ((street != 0) ? streetData.Actions : streetData.Actions.Where((ActionInHand x) => x.Type != ActionTypes.POSTSTRADDLE).ToList());
			// Set after the first qualifying focused-player action on this street; later actions
			// by that player on the same street show no effective stack.
			bool showEffStacksize = false;
			// This layout puts every action on one horizontal line, with a wider gap before the
			// first action.
			if (Config.IsAllActionInOneRow)
			{
				StackPanel stackPanel = new StackPanel
				{
					Orientation = Orientation.Horizontal
				}.AlignLeftCenter();
				parentPanel.Children.Add(stackPanel);
				for (int i = 0; i < list.Count; i++)
				{
					ActionInHand action = list[i];
					bool showEffStacksizeHere;
					if (Config.ShowEffStacksize && action.Nickname == PlayrInFocus && !showEffStacksize)
					{
						showEffStacksize = (showEffStacksizeHere = ShowEffStacksize(list[i], i, list, street));
					}
					else
					{
						showEffStacksizeHere = false;
					}
					stackPanel.Children.Add(CreateActionTextBlock(action, showEffStacksizeHere).WithMargin((i == 0) ? 15.0 : 4.0, 0.0, 0.0, 0.0));
				}
				return stackPanel;
			}
			// This layout stacks the actions vertically, one per line.
			if (Config.IsEveryActionInOneRow)
			{
				StackPanel columnPanel = new StackPanel().AlignLeftCenter().WithMargin(15.0, 0.0, 0.0, 0.0);
				parentPanel.Children.Add(columnPanel);
				for (int j = 0; j < list.Count; j++)
				{
					ActionInHand action = list[j];
					bool showEffStacksizeHere;
					if (Config.ShowEffStacksize && action.Nickname == PlayrInFocus && !showEffStacksize)
					{
						showEffStacksize = (showEffStacksizeHere = ShowEffStacksize(list[j], j, list, street));
					}
					else
					{
						showEffStacksizeHere = false;
					}
					columnPanel.Children.Add(CreateActionTextBlock(action, showEffStacksizeHere));
				}
				return columnPanel;
			}
			// The default layout starts a new row each time a nickname repeats within the current
			// row. For example, actions by A, B, C and then A again give the row "A B C", and a
			// second row begins with A's second action.
			List<string> namesInRow = new List<string>();
			StackPanel rowsPanel = new StackPanel().AlignLeftCenter().WithMargin(15.0, 0.0, 0.0, 0.0);
			parentPanel.Children.Add(rowsPanel);
			StackPanel rowPanel = new StackPanel
			{
				Orientation = Orientation.Horizontal
			};
			rowsPanel.Children.Add(rowPanel);
			for (int k = 0; k < list.Count; k++)
			{
				ActionInHand actionInHand = list[k];
				if (namesInRow.Contains(actionInHand.Nickname))
				{
					namesInRow.Clear();
					rowPanel = new StackPanel
					{
						Orientation = Orientation.Horizontal
					};
					rowsPanel.Children.Add(rowPanel);
				}
				namesInRow.Add(actionInHand.Nickname);
				bool showEffStacksizeHere;
				if (Config.ShowEffStacksize && actionInHand.Nickname == PlayrInFocus && !showEffStacksize)
				{
					showEffStacksize = (showEffStacksizeHere = ShowEffStacksize(list[k], k, list, street));
				}
				else
				{
					showEffStacksizeHere = false;
				}
				// The first action in each row gets no left margin, so every row lines up on the
				// left.
				rowPanel.Children.Add(CreateActionTextBlock(actionInHand, showEffStacksizeHere).WithMargin((rowPanel.Children.Count == 0) ? 0.0 : 4.0, 0.0, 0.0, 0.0).AlignLeftCenter());
			}
			return rowsPanel;
		}

		public TextBlock CreateDateTextBlock()
		{
			return new TextBlock
			{
				Text = Hand.DatePlayed.GetDaysString()
			}.WithFontOptions(new FontOptions
			{
				FontSize = Config.InfoFontSize,
				Foreground = Config.InfoColor
			});
		}

		public FrameworkElement CreateBlindsView()
		{
			string blinds;
			// In a tournament, a big blind of 1 or less is printed as it is (0.5 shows as "0.5");
			// a larger one is passed to BigNumberHelper as an integer. The ante is appended only
			// when ShowAnte is set and the ante is positive; it keeps two decimals below 10 and is
			// rounded to a whole number from 10 up.
			if (Hand.IsTourney)
			{
				string bigBlind = ((!(Hand.BBAmount > 1.0)) ? Hand.BBAmount.ToString(CultureInfo.InvariantCulture) : BigNumberHelper.GetFormatted((int)Hand.BBAmount));
				blinds = bigBlind + ((Config.ShowAnte && Hand.Ante > 0.0) ? (" " + ((Hand.Ante < 10.0) ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante))) : null);
			}
			else
			{
				if (Hand.IsLimit)
				{
					blinds = "lim";
				}
				else if (Hand.IsOmaha)
				{
					blinds = "omaha PL";
				}
				else if (Hand.IsPotLimit)
				{
					blinds = "pl";
				}
				else
				{
					blinds = "nl";
				}
				// In a limit game the label shows bb/2bb: a whole big blind of 2 gives "lim2/4",
				// and 0.5 gives "lim0.5/1". In any other game it shows the big blind times 100 as
				// an integer, so 0.25 gives "nl25", and a straddle adds " S".
				blinds += (Hand.IsLimit ? (Hand.BBAmount.IsAlmostEqual(Hand.BBAmount.Rounded(0), 1E-06) ? string.Format("{0}/{1}", BigNumberHelper.GetFormatted((int)Hand.BBAmount), BigNumberHelper.GetFormatted((int)Hand.BBAmount * 2)) : string.Format("{0}/{1}", Hand.BBAmount.Rounded(2), Hand.BBAmount.Rounded(2) * 2.0)) : (BigNumberHelper.GetFormatted((int)(Hand.BBAmount * 100.0)) + (Hand.HasStraddle ? " S" : null)));
				if (Hand.IsCap)
				{
					blinds += "C";
				}
				if (Config.ShowAnte && Hand.Ante > 0.0)
				{
					blinds = blinds + " " + ((Hand.Ante < 10.0) ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante));
				}
			}
			return new TextBlock
			{
				Text = blinds,
				TextWrapping = TextWrapping.Wrap
			}.WithFontOptions(new FontOptions
			{
				FontSize = Config.InfoFontSize,
				Foreground = Config.InfoColor
			});
		}

		public void ShowSeparator()
		{
			// Draws a thin line along the top edge of the row; the view never adds it itself, so
			// callers decide which rows get one.
			this.AddChild(new Separator
			{
				Background = SeparatorBrush,
				VerticalAlignment = VerticalAlignment.Top,
				Height = 1.0
			}, 0, 0, 0.0, 20, 20);
		}

		public void ShowQuickNoteMenu(IEnumerable<NoteGroup> noteGroups, PlayerAliasKey player)
		{
			// Nothing is shown when there are no note groups, so the placeholder stays collapsed.
			if (noteGroups != null && noteGroups.Any())
			{
				QuickNoteMenu quickNoteMenu = new QuickNoteMenu(noteGroups, player, Hand)
				{
					RootHeader = new TextBlock
					{
						FontSize = 12.0,
						Foreground = Brushes.White,
						Text = "N"
					},
					Style = (Style)Application.Current.FindResource("QuickNoteMenuStyle")
				}.AlignToCenter();
				_quickNoteMenuContent.Content = quickNoteMenu;
				_quickNoteMenuContent.Visibility = Visibility.Visible;
			}
		}

		public void OpenHandPlot()
		{
		}

		private void BuildMenu(Hand a)
		{
			ContextMenu = new ContextMenu();
			MenuItem handHistoryItem = new MenuItem
			{
				Header = Properties.Poker.HandHistory,
				Command = new RelayCommand(delegate
				{
					// This command does nothing when the hand has no history. Otherwise it opens
					// the history and also copies it to the clipboard; errors are logged and
					// swallowed.
					if (a.HH != null)
					{
						try
						{
							Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(a.HHString, showOnTop: false);
							ClipboardHelper.Copy(a.HHString);
						}
						catch (Exception ex)
						{
							LogSessions.Main.LogExceptionUnique("in BuildMenu.CopyHh", ex);
						}
					}
				})
			};
			MenuItem copyHandHistoryItem = new MenuItem
			{
				Header = Properties.Poker.CopyHandHistory,
				Command = new RelayCommand(delegate
				{
					if (a.HH != null)
					{
						ClipboardHelper.Copy(a.HHString);
					}
				})
			};
			MenuItem markItem = new MenuItem
			{
				Header = Properties.MainWindow.MarkHand,
				Command = new RelayCommand(delegate
				{
					// The provider is updated first and then the label on screen. The can-execute
					// check reads the provider, so with CollapseOnDisabled only one of Mark and
					// Unmark is visible at a time.
					_markedHandsProvider.Mark(a);
					OnIsMarkedChanged(isMarked: true);
				}, () => !_markedHandsProvider.IsHandMarked(a))
			};
			CollapseOnDisabled.SetEnable(markItem, true);
			MenuItem unmarkItem = new MenuItem
			{
				Header = Properties.MainWindow.UnmarkHand,
				Command = new RelayCommand(delegate
				{
					_markedHandsProvider.Unmark(a);
					OnIsMarkedChanged(isMarked: false);
				}, () => _markedHandsProvider.IsHandMarked(a))
			};
			CollapseOnDisabled.SetEnable(unmarkItem, true);
			MenuItem handDetailsItem = new MenuItem
			{
				Header = Properties.Common.HandDetails,
				Command = new RelayCommand(delegate
				{
					// Opens the same hand-plot view as the icon button.
					HandPlotService.OpenFromHandViewProps(_props);
				})
			};
			MenuItem replayerItem = new MenuItem
			{
				Header = "Replayer",
				Command = new RelayCommand(delegate
				{
					ReplayerService.ShowReplayer(ReplayerViewProps.Create(_props).Build());
				})
			};
			// Menu order: mark, unmark, hand details, replayer, hand history, copy history.
			ContextMenu.Items.Add(markItem);
			ContextMenu.Items.Add(unmarkItem);
			ContextMenu.Items.Add(handDetailsItem);
			ContextMenu.Items.Add(replayerItem);
			ContextMenu.Items.Add(handHistoryItem);
			ContextMenu.Items.Add(copyHandHistoryItem);
		}

		/// <summary>
		/// Returning true means the first action by the focused player on each street shows the
		/// effective stack, whenever the config has ShowEffStacksize turned on.
		/// </summary>
		private bool ShowEffStacksize(ActionInHand action, int actionIndex, List<ActionInHand> actionsOnStreet, Streets street)
		{
			return true;
		}

		private void AddHandPlotButton()
		{
			// A 16x16 rectangle whose shape comes from the PNG used as an opacity mask. It is
			// turned 180 degrees about its centre (8, 8), and a click opens the hand plot from the
			// same props.
			ImageIcon graph = new ImageIcon
			{
				Style = (Style)Application.Current?.FindResource("BorderedTransparentButton"),
				Padding = new Thickness(4.0),
				Content = new Rectangle
				{
					Width = 16.0,
					Height = 16.0,
					Fill = "#80FFFFFF".ToBrush(),
					OpacityMask = new ImageBrush
					{
						ImageSource = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/handPlot.png"))
					},
					RenderTransform = new RotateTransform(180.0, 8.0, 8.0)
				}
			}.AlignToCenter().WithMargin(6.0, 0.0, 17.0, 0.0);
			graph.Click += delegate
			{
				HandPlotService.OpenFromHandViewProps(_props);
			};
			_stackPanelForQuickNoteMenu.Children.Add(graph);
		}
	}
}
