/*
 * Edits one player's notes on a single stat filter as a list of note boxes. The constructor reads
 * the stored notes for that filter; on load each is added through a background dispatcher call,
 * and the parent window's Closing is hooked so that edits, flagged by any text change, are saved
 * then. Saving keeps only non-empty boxes. Whenever no box is empty, a new empty note is inserted
 * at the top, so there is always a box to type into.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public partial class StatNotesListView
	{
		public StatNotesListView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The notes the player (the viewed data's) has on the stat of filterId, shown once the list
		/// is loaded and saved when its window closes.
		/// </summary>
		public StatNotesListView(int filterId, StatisticsViewData statisticsViewData, StatisticsViewContext viewContext) : this()
		{
			this.filterId = filterId;
			this.statisticsViewData = statisticsViewData;
			this.viewContext = viewContext;
			player = statisticsViewData.PlayerAliasKey;
			initialNotes = PlayerAliasNotesProvider.GetNotes(player).Notes.Where(x => x.FilterId == filterId).ToList();
			Loaded += OnLoaded;
		}

		public bool HasInitialNotes => initialNotes.Count > 0;

		private readonly int filterId;
		private readonly StatisticsViewData statisticsViewData;
		private readonly StatisticsViewContext viewContext;
		private readonly double noteBoxSelectionForeground;
		private readonly double noteBoxSelection;
		private List<Note> initialNotes;
		private PlayerAliasKey player;

		public IEnumerable<NoteManualView> NoteViews => NotesItemsControl.Items.OfType<NoteManualView>();
		public bool RequiresSave;

		public NoteManualView LastFocusedNoteView;
		
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			initialNotes.ForEach(x => { DispatcherHelper.Invoke(() => AddNote(x), DispatcherPriority.Background); });
			this.FindParentWindow().Closing += OnWindowClosing;
			// Unhooking means a second Loaded neither re-adds the notes nor hooks Closing again.
			Loaded -= OnLoaded;
		}

		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			if (RequiresSave)
				SaveNotes();
		}

		/// <summary>
		/// Adding appends, since the index equals the current count of note views.
		/// </summary>
		public NoteManualView AddNote(Note note) => InsertNote(note, NoteViews.Count());
		public NoteManualView InsertNote(Note note, int index)
		{
			var noteView = new NoteManualView(note, player, noteBoxSelectionForeground, noteBoxSelection)
				.AlignLeftTop();

			noteView.NoteBox.TextChanged += (s, e) => { RequiresSave = true; };
			noteView.NoteBox.GotFocus += (s, e) => { LastFocusedNoteView = noteView; };
			noteView.Loaded += OnNoteViewLoaded;
			noteView.NoteBox.HorizontalAlignment = HorizontalAlignment.Left;
			noteView.NoteBox.IsEmptyChanged += x =>
			{
				if (NoteViews.All(cx => !cx.NoteBox.IsEmpty))
					InsertNote(CreateEmptyNote(), 0);
			};

			// After insertion the view before the new one gets a separator; at index 0 the new
			// view gets one instead if another follows it. Example: inserting at 0 with two views
			// present, ElementAtOrDefault(-1) is null and index 1 exists, so the new top view
			// shows the separator.
			NotesItemsControl.Items.Insert(index, noteView);
			var previousNote = NoteViews.ElementAtOrDefault(index - 1);
			if (previousNote != null)
				previousNote.ShowSeparator = true;
			else if (NoteViews.ElementAtOrDefault(index + 1) != null)
				noteView.ShowSeparator = true;

			return noteView;
		}

		private void OnNoteViewLoaded(object sender, RoutedEventArgs e)
		{
			var noteView = (NoteManualView)sender;
			noteView.NoteBox.AdjustMinWidthToHandViews();
			// Unhooked so the minimum width is adjusted only on the view's first load.
			noteView.Loaded -= OnNoteViewLoaded;
		}

		public Note CreateEmptyNote()
		{
			return new Note
			{
				FilterId = filterId
			};
		}

		public bool HasEmptyNoteBox()
		{
			return NoteViews.Any(x => x.NoteBox.IsEmpty);
		}

		public void SaveNotes()
		{
			PlayerNotes playerNotes = PlayerAliasNotesProvider.GetNotes(player);

			// Only this filter's notes are replaced; notes on other filters stay as they are.
			playerNotes.Notes.RemoveAll(x => x.FilterId == filterId);
			playerNotes.Notes.AddRange(GetNotes());

			PlayerAliasNotesProvider.SaveNotes(playerNotes);
			global::Common.Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Publish(new NotesSavedEventArgs
			{
				Player = player, PlayerNotes = playerNotes, FilterId = filterId
			});
		}

		public IEnumerable<Note> GetNotes() => NoteViews.Where(x => !x.NoteBox.IsEmpty).Select(x => x.GetNote());
		/// <summary>
		/// Returns null when no note box has focus.
		/// </summary>
		public NoteManualView GetNoteViewWithCaret() => NoteViews.FirstOrDefault(x => x.NoteBox.IsFocused);
	}
}
