/*
 * Edits the auto-import settings. SetModel copies a ConfigAutoImport into bindable properties,
 * wrapping each folder path in a FolderModel and a FolderViewModel, and GetModel writes them back
 * into the given model. The side-database command opens a database dialog and stores the chosen
 * name and connection in SideDatabaseName and SideServerConnection. GetModel compares those with
 * the model, and only when one of the three side-tracker values differs does it copy them and call
 * ResetSideTrackerService. Afterwards the import flag is turned off if the name is blank or the
 * connection is null.
 */
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Database;

namespace ZenreVex.Config
{
	public class ConfigAutoImportViewModel : ConfigViewModelBase< ConfigAutoImport >
	{
		private FoldersListViewModel _autoImportFolders;
		private FolderViewModel _archiveDirectory;
		private bool _enableArchive;
		private bool _enableImportFromSideTracker;
		private string _sideDatabaseName;

		/// <summary>
		/// A public field, not a property, so assigning it raises no change notification; SetModel
		/// substitutes a new ServerConnection when the model holds null.
		/// </summary>
		public ServerConnection SideServerConnection;

		public ConfigAutoImportViewModel( ConfigAutoImport model, bool setModel = true, object parent = null ) : base( model, setModel, parent )
		{
		}

		public FoldersListViewModel AutoImportFolders
		{
			get { return _autoImportFolders; }
			set
			{
				_autoImportFolders = value;
				RaisePropertyChanged( "AutoImportFolders" );
			}
		}

		public FolderViewModel ArchiveDirectory
		{
			get { return _archiveDirectory; }
			set
			{
				_archiveDirectory = value;
				RaisePropertyChanged( "ArchiveDirectory" );
			}
		}

		public bool EnableArchive
		{
			get { return _enableArchive; }
			set
			{
				_enableArchive = value;
				RaisePropertyChanged( "EnableArchive" );
			}
		}

		public bool EnableImportFromSideTracker
		{
			get { return _enableImportFromSideTracker; }
			set
			{
				_enableImportFromSideTracker = value;
				RaisePropertyChanged( "EnableImportFromSideTracker" );
			}
		}

		public string SideDatabaseName
		{
			get { return _sideDatabaseName; }
			set
			{
				_sideDatabaseName = value;
				RaisePropertyChanged( "SideDatabaseName" );
			}
		}

		/// <summary>
		/// The expression body builds a new RelayCommand on each read, and it can run only while
		/// EnableImportFromSideTracker is true. A null dialog result leaves both the name and the
		/// connection unchanged.
		/// </summary>
		public ICommand ChangeSideDatabaseCommand => new RelayCommand( () => {
																			   var db = Workflow.Get< IDatabaseDialogService >()
																				                .ShowDialog( SideServerConnection, DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4,
																				                             SideDatabaseName, false, false, null );

																			   if ( db != null )
																			   {
																				   SideDatabaseName = db.DatabaseName;
																				   SideServerConnection = db.ServerConnection;
																			   }
																		   }, () => EnableImportFromSideTracker );

		public override void SetModel( ConfigAutoImport model )
		{
			// Each stored path string becomes a FolderModel, and every SetModel call gives the
			// list a fresh UndoRedoManager.
			AutoImportFolders = new FoldersListViewModel( model.AutoImportFolders.Select( x => new FolderModel { Path = x } ).ToList(), new ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager() );
			ArchiveDirectory = new FolderViewModel( new FolderModel { Path = model.ArchiveDirectory } );
			EnableArchive = model.EnableArchive;
			EnableImportFromSideTracker = model.EnableImportFromSideTracker;
			SideDatabaseName = model.SideDatabaseName;
			SideServerConnection = model.SideServerConnection ?? new ServerConnection();
		}

		public override ConfigAutoImport GetModel( ConfigAutoImport model )
		{
			model.AutoImportFolders = AutoImportFolders.GetModel().Select( x => x.Path ).ToList();
			model.ArchiveDirectory = ArchiveDirectory.GetModel().Path;
			model.EnableArchive = EnableArchive;

			// object.Equals copes with null on either side; the service is reset only on a real
			// change, so saving untouched settings leaves it running.
			if ( model.EnableImportFromSideTracker != EnableImportFromSideTracker || model.SideDatabaseName != SideDatabaseName
			     || !object.Equals( model.SideServerConnection, SideServerConnection ) )
			{
				model.EnableImportFromSideTracker = EnableImportFromSideTracker;
				model.SideDatabaseName = SideDatabaseName;
				model.SideServerConnection = SideServerConnection;

				model.ResetSideTrackerService();
			}

			// This check runs after the copy, so a name of "  " saves the flag as false even when
			// the box was ticked, while the view model's own flag keeps its value.
			if ( string.IsNullOrWhiteSpace( SideDatabaseName ) || model.SideServerConnection == null )
				model.EnableImportFromSideTracker = false;

			return model;
		}
	}
}
