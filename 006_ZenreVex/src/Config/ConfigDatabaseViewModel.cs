/*
 * Lets the user switch the program to another database. The command opens the database dialog, and
 * if the chosen name, host or port differs from the current ones, it starts SwitchDatabase.exe
 * with the new connection details and shuts this application down. The command is disabled while
 * ImportStateProvider reports a running manual import.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;

namespace ZenreVex.Config
{
    public class ConfigDatabaseViewModel : ObservableObject
    {
        private string _databaseName;
        private ImportStateProvider _importStateProvider = Workflow.Get<ImportStateProvider>();

        public string DatabaseName
        {
            get { return _databaseName; }
            set
            {
                _databaseName = value;
                RaisePropertyChanged("DatabaseName");
            }
        }

        public ICommand ChangeDatabaseCommand
        {
            get
            {
                return new RelayCommand(ChangeDatabase, DatabaseChangingEnabled);
            }
        }

        private void ChangeDatabase()
        {
            var result = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigDatabaseConnection.I.ServerConnection,
                DatabaseTypes.H2N3, DatabaseName, false, true, null);
            // A change of user or password alone, with the same name, host and port, starts no
            // switch.
            if (result != null &&
                (result.DatabaseName != DatabaseName ||
                 result.ServerConnection.Host != ConfigDatabaseConnection.I.ServerConnection.Host ||
                 result.ServerConnection.Port != ConfigDatabaseConnection.I.ServerConnection.Port))
            {
                Process.Start("SwitchDatabase.exe", string.Format(
                   "{0} {1} {2} {3} {4}", QuoteArgument(result.ServerConnection.Host),
                             result.ServerConnection.Port, QuoteArgument(result.ServerConnection.User),
                             QuoteArgument(result.ServerConnection.Password), QuoteArgument(result.DatabaseName)));
                ApplicationHelper.ShutDown();
            }
        }

        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "\"\"";
            // Follows Windows argument quoting: backslashes before a quote are doubled and the
            // quote is escaped, so a\"b becomes a\\\"b. Trailing backslashes are doubled so they
            // don't escape the closing quote, so a\ is passed as "a\\".
            var escaped = Regex.Replace(value, @"(\\*)""", "$1$1\\\"");
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        private bool DatabaseChangingEnabled()
        {
            return !_importStateProvider.IsManualImportRunning;
        }
    }
}
