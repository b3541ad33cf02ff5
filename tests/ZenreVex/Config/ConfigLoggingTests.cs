using System;
using System.IO;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;

namespace CalsaLia.Tests.ZenreVex.Config
{
    public class ConfigLoggingTests : IDisposable
    {
        public ConfigLoggingTests()
        {
            File.Delete(new ConfigLogging().Path);
        }

        public void Dispose()
        {
            File.Delete(new ConfigLogging().Path);
        }

        // A settings editor writes only when something changed, and after a save its baseline
        // follows the saved settings, so the same values are not written again.
        [Fact]
        public void SettingsEditorSavesOnlyChangesAndFollowsTheSavedSettings()
        {
            var editor = new ConfigLogginViewModel(new ConfigLogging());

            Assert.False(editor.SaveIfChanged());
            Assert.False(File.Exists(new ConfigLogging().Path));

            editor.EnableDatabaseLogging = true;
            Assert.True(editor.SaveIfChanged());
            Assert.True(new ConfigLogging().Load().EnableDatabaseLogging);

            Assert.False(editor.SaveIfChanged());
        }

        // Saving the logging settings switches the HUD session and every cached table session at
        // once; a table name always gives back the same session.
        [Fact]
        public void SavedHudSwitchReachesTheCachedTableSessions()
        {
            LogSessions.Enable();
            var table = LogSessions.GetSession("table 1");
            Assert.Same(table, LogSessions.GetSession("table 1"));

            bool wanted = !table.Active;
            ConfigLogging.I.EnableHudLogging = wanted;
            ConfigLogging.I.Save();

            Assert.Equal(wanted, table.Active);
            Assert.Equal(wanted, LogSessions.Hud.Active);
        }
    }
}
