/*
 * Checks when VersionDialogViewModel offers a newer version: never with no server info or with the
 * running VersionString, and only when the server's CurrentVersion differs, which then shows as
 * NewVersion.
 */
using ClientServerCommon;
using ZenreVex;
using Xunit;

namespace CalsaLia.Tests.Start
{
    public class VersionDialogViewModelTests
    {
        [Fact]
        public void ANewerVersionIsOfferedOnlyWhenTheServersCurrentOneDiffers()
        {
            // VersionInfo is shared static state, so the test saves it here and restores it in
            // finally for the tests that follow.
            VersionInfo before = VersionProvider.VersionInfo;
            try
            {
                VersionProvider.VersionInfo = null;
                Assert.False(new VersionDialogViewModel().IsNewVersionAvailable);

                VersionProvider.VersionInfo = new VersionInfo { CurrentVersion = VersionProvider.VersionString };
                Assert.False(new VersionDialogViewModel().IsNewVersionAvailable);

                VersionProvider.VersionInfo = new VersionInfo { CurrentVersion = "99.0.0.0" };
                var dialog = new VersionDialogViewModel();
                Assert.True(dialog.IsNewVersionAvailable);
                Assert.Equal("99.0.0.0", dialog.NewVersion);
                // Nothing to download from until the server names an address.
                Assert.False(dialog.UpdateCommand.CanExecute(null));
            }
            finally
            {
                VersionProvider.VersionInfo = before;
            }
        }
    }
}
