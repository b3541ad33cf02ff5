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
		/// The note in a box for the player in focus, no wider than maxWidth and no higher than
		/// maxHeight, with the date it was written below; the separator under it is hidden until
		/// the container shows it.
		/// </summary>
		public NoteManualView(Note note, PlayerAliasKey player, double maxWidth, double maxHeight)
		{
			Note = note;
			Player = player;
			NoteBox = new NoteBox { PlayerInFocus = player };
			NoteBox.SetDocument(new NoteDocumentConverter(player).Convert(note.NoteBoxData));
			TextBlockDate = new TextBlock { Text = note.DateWritten == default(System.DateTime) ? null : note.DateWritten.ToString("g"), Foreground = NotesBrushCache.GetBrush("#7f7f7f") };
			Border = new Border { MaxWidth = maxWidth, MaxHeight = maxHeight, Child = new StackPanel { Children = { NoteBox, TextBlockDate } } };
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
