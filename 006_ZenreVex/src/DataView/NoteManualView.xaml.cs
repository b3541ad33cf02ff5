using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for NoteManualView.xaml
	/// </summary>
	public partial class NoteManualView : UserControl, IComponentConnector
	{
		public static BrushCache NotesBrushCache = new BrushCache();

		//xaml
		internal Border Border;
		internal NoteBox NoteBox;
		internal TextBlock TextBlockDate;
		internal Separator Separator;

		private bool _contentLoaded;
		
		public Note Note { get; set; }
		public PlayerAliasKey Player { get; set; }
		public bool ShowSeparator { set => Separator.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }

		/// <summary>
		/// The note in a box for the player in focus, with the date it was written below; the
		/// separator under it is hidden until the container shows it. The two sizes are not read:
		/// the callers pass different things in them (widths of the notes container, two fields of
		/// the stat notes list that are never set), and nothing says what they size.
		/// </summary>
		public NoteManualView(Note note, PlayerAliasKey player, double width1, double width2)
		{
			Note = note;
			Player = player;
			NoteBox = new NoteBox { PlayerInFocus = player };
			NoteBox.SetDocument(new NoteDocumentConverter(player).Convert(note.NoteBoxData));
			TextBlockDate = new TextBlock { Text = note.DateWritten == default(System.DateTime) ? null : note.DateWritten.ToString("g"), Foreground = NotesBrushCache.GetBrush("#7f7f7f") };
			Border = new Border { Child = new StackPanel { Children = { NoteBox, TextBlockDate } } };
			Separator = new Separator { Visibility = Visibility.Collapsed };
			Content = new StackPanel { Children = { Border, Separator } };
		}

		public Note GetNote()
		{
			Note.NoteBoxData = new NoteDocumentConverter(Player).Convert(NoteBox.Document);
			return Note;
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
			var resourceLocater = new System.Uri("/ZenreVex;component/dataview/logicaltree/popup/statpage/notes/view/notemanualview.xaml", System.UriKind.Relative);

			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		[MethodImpl(MethodImplOptions.NoInlining)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
					this.Border = ((System.Windows.Controls.Border)(target));
					return;
				case 2:
					this.NoteBox = ((ZenreVex.DataView.NoteBox)(target));
					return;
				case 3:
					this.TextBlockDate = ((System.Windows.Controls.TextBlock)(target));
					return;
				case 4:
					this.Separator = ((System.Windows.Controls.Separator)(target));
					return;
			}
			this._contentLoaded = true;
		}
	}
}
