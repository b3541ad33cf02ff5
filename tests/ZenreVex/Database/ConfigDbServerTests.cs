using System.IO;
using Xunit;
using ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Database
{
    [Collection(nameof(LocalPostgresCollection))]
    public class ConfigDbServerTests : LocalPostgresTests
    {
        /// <summary>
        /// A config saved at the older place (Config\DbServer.cg) is moved to the current one and
        /// read; the bundled connection, which is not saved, keeps its defaults.
        /// </summary>
        [Fact]
        public void OldConfigFileIsMovedAndReadWithTheBundledDefaults()
        {
            var saved = new ConfigDbServer().SetCustomServer(LocalServer(), "custom_db");
            saved.Save();
            var oldPath = Path.Combine(Directory.GetCurrentDirectory(), "Config", "DbServer.cg");
            File.Move(Path.Combine(Directory.GetCurrentDirectory(), "Config", "ConfigDbServer.cg"), oldPath);

            var loaded = new ConfigDbServer().Load();

            Assert.False(File.Exists(oldPath));
            Assert.True(loaded.IsUsingCustomServer);
            Assert.Equal("custom_db", loaded.DatabaseName);
            Assert.Equal(LocalServer(), loaded.ServerConnection);
            Assert.Equal(5432, loaded.BundledServerConnection.Port);
            Assert.Equal(100, loaded.BundledServerConnection.PoolSize);
        }
    }
}
