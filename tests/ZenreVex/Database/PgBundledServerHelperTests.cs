using System;
using System.IO;
using System.Linq;
using Common;
using Gurock.SmartInspect;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.ZenreVex.Database
{
    /// <summary>
    /// The bundled server can't be started here (initdb and pg_ctl refuse root), so this runs
    /// Debian's initdb/pg_ctl on a data directory that can't be one: DatabaseLoader relies on the
    /// helper to throw, so that it falls back to asking for another server.
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class PgBundledServerHelperTests : LocalPostgresTests
    {
        [Fact]
        public void FailuresOfInitdbAndPgCtlAreReported()
        {
            var oldBinDirectory = PgBundledServerHelper.PgsqlBinDirectory;
            PgBundledServerHelper.PgsqlBinDirectory = Directory.GetDirectories("/usr/lib/postgresql").OrderBy(x => x).Last() + "/bin";
            var notADirectory = Path.GetTempFileName();
            try
            {
                Assert.False(PgBundledServerHelper.IsDatabaseCluster(notADirectory));
                Assert.Throws<InvalidOperationException>(() => PgBundledServerHelper.InitDatabaseCluster(notADirectory));
                Assert.False(PgBundledServerHelper.IsServerActive(notADirectory, new SessionAdvanced(SiAuto.Si, "Test")));
                Assert.Throws<InvalidOperationException>(() => PgBundledServerHelper.StartServer(notADirectory, 5499));
            }
            finally
            {
                PgBundledServerHelper.PgsqlBinDirectory = oldBinDirectory;
                File.Delete(notADirectory);
            }
        }
    }
}
