using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Container for group of <see cref="NoteManualView"/>
	/// </summary>
	public partial class NotesContainerManualView : UserControl, IComponentConnector
	{
		private readonly double _actionsWidth;
		private readonly double _smallStackWidth;

		private string _noteGroupTitle;
		private Guid _noteGroupId = Guid.Empty;
		private PlayerAliasKey  _player;
		public List<Note> InitialNotes;
		public bool IsLoaded;

		//xaml
		internal TextBlock tbNoteGroup;
		internal ContentControl QuickNotesContentControl;
		internal Border NotesBorder;
		internal ItemsControl NotesItemsControl;

		private bool _contentLoaded;

		/// <summary>
		/// The notes of one note group under its title; each note gets at most actionsWidth in
		/// width and smallStackWidth in height. An empty note to write in is added once loaded.
		/// </summary>
		public NotesContainerManualView(string noteGroupTitle, Guid noteGroupId, List<Note> notes, PlayerAliasKey player, double actionsWidth, double smallStackWidth)
		{
			_noteGroupTitle = noteGroupTitle;
			_noteGroupId = noteGroupId;
			InitialNotes = notes;
			_player = player;
			_actionsWidth = actionsWidth;
			_smallStackWidth = smallStackWidth;
			tbNoteGroup = new TextBlock { Text = noteGroupTitle };
			QuickNotesContentControl = new ContentControl();
			NotesItemsControl = new ItemsControl();
			NotesBorder = new Border { Child = NotesItemsControl };
			Content = new StackPanel { Children = { tbNoteGroup, QuickNotesContentControl, NotesBorder } };
			Loaded += NotesContainerView_OnLoaded;
		}

		public string NoteGroupTitle
		{
			get => _noteGroupTitle;
			set => _noteGroupTitle = value;
		}

		public Guid NoteGroupId
		{
			get => _noteGroupId;
			set => _noteGroupId = value;
		}

		public PlayerAliasKey Player
		{
			get => _player;
			set => _player = value;
		}

		/// <summary>
		/// Add empty <see cref="NoteManualView"/>
		/// </summary>
		private void NotesContainerView_OnLoaded(object sender, RoutedEventArgs e)
		{
			Loaded -= NotesContainerView_OnLoaded;

	        InitialNotes.ForEach(note => DispatcherHelper.Invoke(() => AddNote(note), DispatcherPriority.Background));
            DispatcherHelper.Invoke(() => IsLoaded = true, DispatcherPriority.Background);

			AddNote(GetNewEmptyNote(), 0);
			SaveNotesInWindowHelper.GetInstance(this.FindParentLogical<Window>()).AddNotesContainer(this);
		}

		/// <summary>
		/// All notes views inside container
		/// </summary>
		public IEnumerable<NoteManualView> NoteViews => NotesItemsControl.Items.OfType<NoteManualView>();

		/// <summary>
		/// Add note to end of container
		/// </summary>
		private NoteManualView AddNote(Note note) => AddNote(note, NotesItemsControl.Items.Count);

		/// <summary>
		/// Add note to beginning
		/// </summary>
		private NoteManualView AddNoteToBeginning(Note note)
		{
			var emptyNoteView = NoteViews.FirstOrDefault();
			if (emptyNoteView != null && emptyNoteView.NoteBox.IsEmpty)
				return AddNote(note, 1);

			return AddNote(note, 0);
		}

		/// <summary>
		/// Add note to index in container
		/// </summary>
		private NoteManualView AddNote(Note note, int index)
		{
			var newNote = new NoteManualView(note, Player, _actionsWidth, _smallStackWidth);

			newNote.NoteBox.IsEmptyChanged += NoteBox_OnIsEmptyChanged;
			NotesItemsControl.Items.Insert(index, newNote);

			var nextNote = NoteViews.ElementAtOrDefault(index - 1);
			if (nextNote != null)
				nextNote.ShowSeparator = true;
			else if (NoteViews.ElementAtOrDefault(index + 1) != null)
			    newNote.ShowSeparator = true;

			newNote.Loaded += NoteView_Loaded;

			return newNote;
		}

		/// <summary>
		/// RE-adjust size after finishing loading for perfect results
		/// </summary>
		private void NoteView_Loaded(object sender, RoutedEventArgs e)
		{
			var noteView = (NoteManualView)sender;
			noteView.NoteBox.AdjustMinWidthToHandViews();
			noteView.Loaded -= NoteView_Loaded;
		}

		/// <summary>
		/// Get empty note for container
		/// </summary>
		private Note GetNewEmptyNote()
		{
			return new Note { NoteGroupId = NoteGroupId, NoteGroupName = NoteGroupTitle };
		}

		/// <summary>
		/// Notes in container been changed
		/// </summary>
		private void NoteBox_OnIsEmptyChanged(NoteBox noteBox)
		{
			if (NoteViews.All(x => !x.NoteBox.IsEmpty))
            {
            	AddNote(GetNewEmptyNote(), 0);
            }
		}

		/// <summary>
		/// Check if container require save
		/// </summary>
		public bool RequiresSave()
		{
			var relevantNotes = NoteViews.Where(x => !x.NoteBox.IsEmpty).ToList();

			//if count differs, it's definitely require save
			if (relevantNotes.Count != InitialNotes.Count)
				return true;

			//try to find an note that matches requirements to save
			foreach (var noteView in relevantNotes)
			{
				//if it's dirty - save
				if (noteView.NoteBox.IsDirty)
					return true;

				//if index been changed - save
				if (relevantNotes.IndexOf(noteView) != InitialNotes.IndexOf(noteView.Note))
					return true;
			}

			//if no note that follow requirements to save found
			return false;
		}

		/// <summary>
		/// Get container notes. They might have changed
		/// </summary>
		public IEnumerable<Note> GetNotes()
		{
			if (!IsLoaded)
				return InitialNotes;

			return NoteViews.Where(x => !x.NoteBox.IsEmpty).Select(x => x.GetNote());
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}

			_contentLoaded = true;
			var resourceLocater = new Uri("/ZenreVex;component/dataview/logicaltree/popup/statpage/notes/view/notescontainermanualview.xaml", UriKind.Relative);

			Application.LoadComponent(this, resourceLocater);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
					this.tbNoteGroup = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 2:
					this.QuickNotesContentControl = ((System.Windows.Controls.ContentControl)(target));
					return;
				case 3:
					this.NotesBorder = ((System.Windows.Controls.Border)(target));
					return;
				case 4:
					this.NotesItemsControl = ((System.Windows.Controls.ItemsControl)(target));
					return;
			}
			this._contentLoaded = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnQuickNoteAdded(QuickNoteAddedEventArgs args)
		{
			if (NoteGroupId == args.NoteGroupId)
			{
				AddNoteToBeginning(args.Note);
			}
		}
	}
}
