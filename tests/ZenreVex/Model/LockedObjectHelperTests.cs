/*
 * Each test gets a unique temporary folder with one subfolder, deleted afterwards. xUnit makes a
 * new instance per test, so the constructor and Dispose wrap each run. The test checks which files
 * GetMultiEntityFiles returns for Filter.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.Model
{
    public class LockedObjectHelperTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "x4-" + Guid.NewGuid().ToString("N"));

        public LockedObjectHelperTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EntityFilesArePlainAndLockedOnesOfTheTypeOnly()
        {
            foreach (string name in new[] { "1.filter", "sub/2.filterl", "3.filtergroup", "4.txt" })
                File.WriteAllText(Path.Combine(dir, name), "");

            // The search reaches subfolders, so the locked 2.filterl is found under sub.
            // 3.filtergroup, despite sharing the extension's first letters, is left out along with
            // 4.txt. Names are sorted so the check does not depend on listing order.
            var files = LockedObjectHelper.GetMultiEntityFiles<Filter>(dir, SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(x => x);

            Assert.Equal(new[] { "1.filter", "2.filterl" }, files);
        }
    }
}
