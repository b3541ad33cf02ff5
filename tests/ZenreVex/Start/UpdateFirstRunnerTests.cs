/*
 * Checks that UpdateFirstRunner runs a first-run update only once and records it in the file at
 * ConfigFirstRunUpdates.Path, so a fresh load of that file lists the update by its type name.
 */
using System.IO;
using ZenreVex;
using Xunit;

namespace CalsaLia.Tests.Start
{
    public class UpdateFirstRunnerTests
    {
        private class CountingUpdate : IFirstRunUpdate
        {
            public int Runs;

            public void Run()
            {
                Runs++;
            }
        }

        [Fact]
        public void AnUpdateRunsOnceAndIsRememberedOnDisk()
        {
            string path = new ConfigFirstRunUpdates().Path;
            // Deleting the file first keeps a record left by an earlier run from suppressing the
            // first call.
            File.Delete(path);
            try
            {
                var update = new CountingUpdate();

                UpdateFirstRunner.Run(update);
                UpdateFirstRunner.Run(update);

                Assert.Equal(1, update.Runs);
                // A later start reads the file and skips it too.
                Assert.Contains(nameof(CountingUpdate), new ConfigFirstRunUpdates().Load().Done);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
