using System;
using System.IO;
using Xunit;
using ZenreVex.Config;

namespace CalsaLia.Tests.ZenreVex.Config
{
    public class ConfigWindowsPositionsTests : IDisposable
    {
        public ConfigWindowsPositionsTests()
        {
            File.Delete(new ConfigWindowsPositions().Path);
        }

        public void Dispose()
        {
            File.Delete(new ConfigWindowsPositions().Path);
        }

        // WindowPositionSaver restores a window from its type's stored placement (none on a first
        // start) and stores it again on closing, kept through a save and a new start.
        [Fact]
        public void PlacementIsNoneAtFirstAndKeptThroughSaving()
        {
            var positions = new ConfigWindowsPositions().Load();
            Assert.Null(positions.GetPlacement("CalsaLia.MainWindow"));

            positions.SetPlacement("CalsaLia.MainWindow", "<WINDOWPLACEMENT />");
            positions.Save();

            Assert.Equal("<WINDOWPLACEMENT />", new ConfigWindowsPositions().Load().GetPlacement("CalsaLia.MainWindow"));
        }
    }
}
