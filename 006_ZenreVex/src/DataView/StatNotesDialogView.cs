/*
 * A templated control for the notes on one stat. The constructor builds the note list up front,
 * and OnApplyTemplate wires the template's add button and hands menu to that list once the
 * template parts exist. The add button starts an empty note at the top. Clicking a hand in the
 * menu inserts it into the last focused note, or into a new top note, and then marks the list for
 * saving.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class StatNotesDialogView : Control
	{
		private readonly StatisticsViewData statisticsViewData;

		private readonly StatisticsViewContext statisticsViewContext;

		private int filterId;

		/// <summary>
		/// Hands offered in the insert menu.
		/// </summary>
		private const int LAST_HANDS_COUNT = 50;

		/// <summary>
		/// Holds the note list so the control template can bind to it; it defaults to null until
		/// the constructor sets it.
		/// </summary>
		public static readonly DependencyProperty StatNotesListProperty = DependencyProperty.Register("StatNotesList", typeof(StatNotesListView), typeof(StatNotesDialogView), new PropertyMetadata(null));

		/// <summary>
		/// The notes on the stat of filterId of the viewed player: the list (hidden until there is a
		/// note), a button that starts a note and a menu of the player's last hands to put in one.
		/// </summary>
		public StatNotesDialogView(int filterId, StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext)
		{
			this.statisticsViewData = statisticsViewData;
			this.statisticsViewContext = statisticsViewContext;
			FilterId = filterId;
			StatNotesList = new StatNotesListView(filterId, statisticsViewData, statisticsViewContext);
			if (!StatNotesList.HasInitialNotes)
				StatNotesList.Visibility = Visibility.Collapsed;
		}

		public int FilterId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return filterId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				filterId = value;
			}
		}

		/// <summary>
		/// Looked up in the applied template on each access, so there is no part before
		/// OnApplyTemplate; it is only used from there on.
		/// </summary>
		private Button addNoteButton
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Button)GetTemplateChild("PART_AddNoteButton");
			}
		}

		private HandsMenu handsMenu
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (HandsMenu)GetTemplateChild("PART_HandsMenu");
			}
		}

		public StatNotesListView StatNotesList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (StatNotesListView)GetValue(StatNotesListProperty);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(StatNotesListProperty, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			addNoteButton.Click += delegate
			{
				// Once a note is started, the button hides and the list shows, even if the list
				// began collapsed for lack of notes.
				addNoteButton.Visibility = Visibility.Collapsed;
				StatNotesList.Visibility = Visibility.Visible;
				var statNotesListView = StatNotesList;
				// The new note goes in at index 0 with the caret at its start, and the enclosing
				// window is pinned if it allows pinning.
				statNotesListView.InsertNote(statNotesListView.CreateEmptyNote(), 0).NoteBox.SetCaretBeforeFirstBlock();
				this.FindParentWindow().PinIfPinable();
			};
			handsMenu.Heroname = statisticsViewData.Player.Nickname;
			// The lambda asks the provider anew on each call for the viewed player's last hands.
			// It is called once right away so that an empty result hides the menu.
			handsMenu.GetSourceHands = () => global::Common.Workflow.Get<ILastHandsProvider>().GetLastHands(statisticsViewData.PlayerAliasKey, LAST_HANDS_COUNT);
			if (!handsMenu.GetSourceHands().Any())
			{
				handsMenu.Visibility = Visibility.Collapsed;
			}
			// Each hand view the menu adds gets its own click handler, so the click knows which
			// hand to insert.
			handsMenu.HandViewAdded += delegate(HandView handView)
			{
				handView.PreviewMouseLeftButtonUp += delegate
				{
					NoteManualView noteManualView = StatNotesList.LastFocusedNoteView;
					// With a focused note, the hand goes in at its caret. Otherwise a new empty
					// note is made at the top, the hand goes in at its caret, and the caret moves
					// back before the first block.
					if (noteManualView != null)
					{
						noteManualView.NoteBox.InsertHand(handView.Hand, noteManualView.NoteBox.CaretPosition);
					}
					else
					{
						NoteManualView newNoteView = StatNotesList.InsertNote(StatNotesList.CreateEmptyNote(), 0);
						newNoteView.NoteBox.InsertHand(handView.Hand, newNoteView.NoteBox.CaretPosition);
						newNoteView.NoteBox.SetCaretBeforeFirstBlock();
					}
					// Marks the list as needing a save, closes the menu and shows the list, which
					// may still be collapsed if it had no notes.
					StatNotesList.RequiresSave = true;
					handsMenu.CloseMenu();
					StatNotesList.Visibility = Visibility.Visible;
				};
			};
		}
	}
}
