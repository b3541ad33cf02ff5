/*
 * Settings view model that lets the user pick between the bundled PostgreSQL server and a custom
 * server, and manage the bundled server's databases and its data directory. Load fills Databases
 * only when the bundled server is in use and running, so until then the list stays null and
 * database creation does nothing. A confirmed removal drops the database at once. Changing the
 * active database, switching servers or changing the cluster directory is not applied in this
 * process. Instead a changed clone of ConfigDbServer.I is serialized, handed to
 * SwitchDatabase.exe, and the application shuts down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.Config
{
    public class ConfigDatabasesViewModel : ObservableObject
    {
        /// <summary>
        /// Set only in the constructor. It records whether the application started on the bundled
        /// server, and it stays fixed even when the user later toggles IsCustomPgServer.
        /// </summary>
        private bool _isUsingEmbeddedServer;
        private DatabaseViewModel _selectedDatabase;
        private bool _isCustomPgServer;
        private string _customServerDatabaseName;
        private string _databaseClusterPath;
        private ObservableCollection<DatabaseViewModel> _databases;
        private RelayCommand<DatabaseViewModel> _removeDatabaseCommand;
        private RelayCommand<DatabaseViewModel> _activateDatabaseCommand;
        private ICommand _createDatabaseCommand;
        private ICommand _connectToCustomServerCommand;
        private ICommand _openPgAdminCommand;
        private ICommand _changeDatabaseClusterCommand;
        private ICommand _openDatabaseClusterFolderCommand;

        /// <summary>
        /// Starts from the saved server settings; the list of the bundled server's databases comes
        /// with Load.
        /// </summary>
        public ConfigDatabasesViewModel()
        {
            // Both flags start as opposites of the stored setting. Only _isCustomPgServer changes
            // later, and it does so through the IsCustomPgServer setter.
            _isUsingEmbeddedServer = !ConfigDbServer.I.IsUsingCustomServer;
            _isCustomPgServer = ConfigDbServer.I.IsUsingCustomServer;
            CustomServerDatabaseName = ConfigDbServer.I.CustomServerDatabaseName;
            DatabaseClusterPath = ConfigDbServer.I.DataDirectory;
            RemoveDatabaseCommand = new RelayCommand<DatabaseViewModel>(RemoveDatabaseExecute);
            ActivateDatabaseCommand = new RelayCommand<DatabaseViewModel>(ActivateDatabaseExecute);
            CreateDatabaseCommand = new RelayCommand(CreateDatabaseExecute, CanCreateDatabaseExecute);
            ConnectToCustomServerCommand = new RelayCommand(ConnectToCustomServerExecute);
            OpenPgAdminCommand = new RelayCommand(OpenPgAdminExecute);
            ChangeDatabaseClusterCommand = new RelayCommand(ChangeDatabaseClusterExecute);
            OpenDatabaseClusterFolderCommand = new RelayCommand(OpenDatabaseClusterFolderExecute);
        }

        public DatabaseViewModel SelectedDatabase
        {
            get => _selectedDatabase;
            set
            {
                _selectedDatabase = value;
                RaisePropertyChanged(nameof(SelectedDatabase));
            }
        }

        /// <summary>
        /// Is using custom PostgreSQL server
        /// </summary>
        public bool IsCustomPgServer
        {
            get => _isCustomPgServer;
            set
            {
                if (_isCustomPgServer == value)
                {
                    return;
                }

                _isCustomPgServer = value;
                RaisePropertyChanged(nameof(IsCustomPgServer));

                // The bundled server is started only when the application began on a custom server
                // and the user now turns the custom option off. StartEmbeddedServerAsync is not
                // awaited, so this setter returns before the server is up and the list is loaded.
                if (_isUsingEmbeddedServer || value)
                {
                    return;
                }

                StartEmbeddedServerAsync();
            }
        }

        public string CustomServerDatabaseName
        {
            get => _customServerDatabaseName;
            set
            {
                _customServerDatabaseName = value;
                RaisePropertyChanged(nameof(CustomServerDatabaseName));
            }
        }

        public string DatabaseClusterPath
        {
            get => _databaseClusterPath;
            set
            {
                _databaseClusterPath = value;
                RaisePropertyChanged(nameof(DatabaseClusterPath));
            }
        }

        public ObservableCollection<DatabaseViewModel> Databases
        {
            get => _databases;
            set
            {
                _databases = value;
                RaisePropertyChanged(nameof(Databases));
            }
        }

        /// <summary>
        /// Command that removes database
        /// </summary>
        public RelayCommand<DatabaseViewModel> RemoveDatabaseCommand
        {
            get => _removeDatabaseCommand;
            set => _removeDatabaseCommand = value;
        }

        /// <summary>
        /// Command that selects database
        /// </summary>
        public RelayCommand<DatabaseViewModel> ActivateDatabaseCommand
        {
            get => _activateDatabaseCommand;
            set => _activateDatabaseCommand = value;
        }

        public ICommand CreateDatabaseCommand
        {
            get => _createDatabaseCommand;
            set => _createDatabaseCommand = value;
        }

        public ICommand ConnectToCustomServerCommand
        {
            get => _connectToCustomServerCommand;
            set => _connectToCustomServerCommand = value;
        }

        public ICommand OpenPgAdminCommand
        {
            get => _openPgAdminCommand;
            set => _openPgAdminCommand = value;
        }

        public ICommand ChangeDatabaseClusterCommand
        {
            get => _changeDatabaseClusterCommand;
            set => _changeDatabaseClusterCommand = value;
        }

        public ICommand OpenDatabaseClusterFolderCommand
        {
            get => _openDatabaseClusterFolderCommand;
            set => _openDatabaseClusterFolderCommand = value;
        }

        public async Task Load()
        {
            // Returns without touching Databases when a custom server is selected or the bundled
            // server is not running. In those cases Databases keeps its previous value, which is
            // null on a fresh instance.
            if (IsCustomPgServer)
            {
                return;
            }

            bool isServerActive = await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database);
            if (!isServerActive)
            {
                return;
            }

            // load databases
            Databases = (await GetDatabasesAsync()).ToObservableCollection();

            // Stays null when the stored bundled database name matches no listed database.
            SelectedDatabase = Databases.FirstOrDefault(x => x.Name == ConfigDbServer.I.BundledServerDatabaseName);
        }

        public async Task<List<DatabaseViewModel>> GetDatabasesAsync()
        {
            // GetDatabasesList runs on a thread-pool task so the listing and per-database size
            // queries stay off the UI thread. The ToList inside it forces the lazy query to run in
            // that task rather than later on the caller's thread.
            return await Task<List<DatabaseViewModel>>.Factory.StartNew(GetDatabasesList);
        }

        public IEnumerable<DatabaseViewModel> GetDatabases()
        {
            // The result is lazy, so each enumeration queries the server again. An exception while
            // listing databases propagates to the caller.
            return PgDatabaseHelper.GetAllDatabases(ConfigDbServer.I.BundledServerConnection)
                .Select(database =>
                {
                    string size = null;

                    try
                    {
                        size = PgDatabaseHelper.GetDatabaseSizeString(ConfigDbServer.I.BundledServerConnection, database);
                    }
                    catch (Exception e)
                    {
                        // A size lookup that fails is logged, and that entry keeps a null size, so
                        // one bad database does not hide the rest of the list.
                        LogSessions.Database.LogException($"in GetDatabases while getting database size of {database}", e);
                    }
                    return new DatabaseViewModel(database, size);
                });
        }

        public void OpenPgAdminExecute()
        {
            Process.Start(Path.Combine(PgBundledServerHelper.PgsqlBinDirectory, "pgadmin.exe"));
        }

        public void ConnectToCustomServerExecute()
        {
            // The stored custom database name is offered as the default, with the literal fallback
            // used only when none is stored.
            var dialogResult = Workflow.Get<IDatabaseDialogService>()
                .ShowDialog(ConfigDbServer.I.CustomServerConnection,
                    DatabaseTypes.H2N3,
                    ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3",
                    isNew: false,
                    showOldRanges: true);

            if (dialogResult == null)
            {
                return;
            }

            // update settings only if they were changed
            if (ConfigDbServer.I.IsUsingCustomServer && 
                dialogResult.DatabaseName == ConfigDbServer.I.CustomServerDatabaseName && 
                dialogResult.ServerConnection.Host == ConfigDbServer.I.CustomServerConnection.Host &&
                dialogResult.ServerConnection.Port == ConfigDbServer.I.CustomServerConnection.Port)
            {
                return;
            }

            // The new settings are set on the object CloneByProto returns, which is what
            // SwitchDatabase passes on. ConfigDbServer.I itself is not modified here.
            var configDbServer = ConfigDbServer.I.CloneByProto();
            configDbServer.IsUsingCustomServer = true;

            configDbServer.CustomServerConnection = dialogResult.ServerConnection;
            configDbServer.CustomServerDatabaseName = dialogResult.DatabaseName;
            SwitchDatabase(configDbServer);
        }

        public void CreateDatabaseExecute()
        {
            if (Databases == null) { return; }

            // This method makes no server call. It only adds an entry in edit mode. While any
            // entry is in edit mode, CanCreateDatabaseExecute blocks another create.
            var db = new DatabaseViewModel("new database")
            {
                IsInEditMode = true
            };

            SelectedDatabase = db;
            Databases.Add(db);
        }

        public void ActivateDatabaseExecute(DatabaseViewModel database)
        {
            if (database == null) return;
            var configDbServer = ConfigDbServer.I.CloneByProto();
            // Activating always selects the bundled server, so choosing a listed database also
            // leaves a custom server if one is in use.
            configDbServer.IsUsingCustomServer = false;
            configDbServer.BundledServerDatabaseName = database.Name;

            SwitchDatabase(configDbServer);
        }

        public void RemoveDatabaseExecute(DatabaseViewModel database)
        {
            if (database == null) { return; }

            // Both No and Cancel abort. Only Yes goes on to drop the database.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Config.AreYouSureRemoveDatabase + @" """ + database.Name + @"""?") != MessageBoxResult.Yes)
            {
                return;
            }
            
            try
            {
                // The entry leaves the list only after the drop returns. If the drop throws, the
                // message is shown and the list and selection are unchanged.
                PgDatabaseHelper.DropDatabase(ConfigDbServer.I.BundledServerConnection, database.Name);

                Databases?.Remove(database);
                // Selection moves to the first remaining database, or to null when the list is now
                // empty.
                SelectedDatabase = Databases.FirstOrDefault();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public void ChangeDatabaseClusterExecute()
        {
            string databaseClusterPath = Workflow.Get<IFileDialogs>().ChooseDirectory();

            // A null result, such as a closed dialog, or the directory already in use both leave
            // everything unchanged.
            if (databaseClusterPath == null || databaseClusterPath == ConfigDbServer.I.DataDirectory)
            {
                return;
            }

            if (!PgBundledServerHelper.IsDatabaseCluster(databaseClusterPath))
            {
                // A folder that is not itself a cluster gets the subfolder appended. For example,
                // C:\Data becomes C:\Data\h2ndb.
                databaseClusterPath += "\\h2ndb";
            }
            
            var configDbServer = ConfigDbServer.I.CloneByProto();
            configDbServer.CustomDataDirectory = databaseClusterPath;

            SwitchDatabase(configDbServer);
        }

        public void OpenDatabaseClusterFolderExecute()
        {
            Process.Start(ConfigDbServer.I.DataDirectory);
        }

        private void SwitchDatabase(ConfigDbServer newServer)
        {
            // The whole new configuration travels as one command-line argument to the switcher.
            // The current application is shut down right after starting it, so callers of
            // SwitchDatabase do not resume normal work.
            Process.Start("SwitchDatabase.exe", ProtoHelper.SerializeToString(newServer));
            ApplicationHelper.ShutDown();
        }
        
        private async void StartEmbeddedServerAsync()
        {
            // Acts only while the stored setting still says custom server, which is the case that
            // reaches this method from the IsCustomPgServer setter. The server is started only if
            // it is not already active. Load then finds IsCustomPgServer false and fills the list.
            if (ConfigDbServer.I.IsUsingCustomServer)
            {
                bool isServerActive = await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database);
                if (!isServerActive)
                {
                    await PgBundledServerHelper.StartServerAsync(
                        ConfigDbServer.I.DataDirectory,
                        ConfigDbServer.I.BundledServerConnection.Port,
                        DatabaseLogFilesHelper.GetLogFileName());
                }

                await Load();
            }
        }

        private bool CanCreateDatabaseExecute()
        {
            // Returns true when the list is not loaded yet, because the null comparison is not
            // true. CreateDatabaseExecute then returns early on the null list.
            return Databases?.Any(x => x.IsInEditMode) != true;
        }

        private List<DatabaseViewModel> GetDatabasesList()
        {
            // Materialises the lazy sequence for the background task in GetDatabasesAsync.
            return GetDatabases().ToList();
        }
    }
}
