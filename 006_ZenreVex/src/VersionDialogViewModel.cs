using System.Windows.Input;
using Common;
using ClientServerCommon;
using ZenreVex.Common;

namespace ZenreVex
{
    /// <summary>
    /// The main window's note that the server knows a newer version than this one (an update that
    /// is not required, which the start lets through), with the command that installs it.
    /// </summary>
    public class VersionDialogViewModel : ObservableObject
    {
        public VersionDialogViewModel()
        {
            VersionInfo versionInfo = VersionProvider.VersionInfo;
            IsNewVersionAvailable = versionInfo != null && versionInfo.CurrentVersion != VersionProvider.VersionString;
            NewVersion = versionInfo?.CurrentVersion;
            UpdateCommand = new RelayCommand(async () => await UpdateHelper.DownloadAndUpdate(Progress),
                () => ExternalUrlProvider.UpdateUrl != null);
        }

        public bool IsNewVersionAvailable { get; }

        public string NewVersion { get; }

        public DownloadProgressViewModel Progress { get; } = new DownloadProgressViewModel();

        public ICommand UpdateCommand { get; }
    }
}
