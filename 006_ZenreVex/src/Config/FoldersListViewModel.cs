/*
 * Manages a list of folder paths. FoldersListViewModel adds an entry only after the directory
 * chooser returns a path. FolderModel is the protobuf-serialized holder of one path, and
 * FolderViewModel exposes that path with a command to pick a new one. A null result from either
 * chooser leaves the list or the path unchanged.
 */
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ProtoBuf;

namespace ZenreVex.Config
{
	public class FoldersListViewModel : ListViewModel< FolderModel, FolderViewModel >
	{
		public FoldersListViewModel( System.Collections.Generic.List< FolderModel > model, UndoRedoManager undoRedoManager ) : base( model, undoRedoManager )
		{
		}

		public override void OnAddNewItemExecute()
		{
			var directory = Workflow.Get< IFileDialogs >().ChooseDirectory( null );

			if ( directory != null )
				AddItem( new FolderViewModel( new FolderModel { Path = directory } ) );
		}
	}

	[ViewModel( typeof( FolderViewModel ) )]
	[ProtoContract]
	public class FolderModel
	{
		/// <summary>
		/// Field number 1 identifies Path in the protobuf data, so it must stay fixed for saved
		/// data to keep loading.
		/// </summary>
		[ProtoMember( 1 )]
		public string Path;

		public FolderModel()
		{
		}
	}

	public class FolderViewModel : ViewModelBase< FolderModel >
	{
		private string _path;

		public FolderViewModel( FolderModel model, bool setModel = true, object parent = null ) : base( model, setModel, parent )
		{
		}

		public string Path
		{
			get { return _path; }
			set
			{
				_path = value;
				RaisePropertyChanged( "Path" );
			}
		}

		public ICommand ChangeCommand => new RelayCommand( () => {
																   // The current path is passed to the chooser as its
																   // starting point.
																   var directory = Workflow.Get< IFileDialogs >().ChooseDirectory( Path );

																   if ( directory != null )
																	   Path = directory;
															   } );

		public override void SetModel( FolderModel model )
		{
			Path = model.Path;
		}

		public override FolderModel GetModel( FolderModel model )
		{
			model.Path = Path;

			return model;
		}
	}
}
