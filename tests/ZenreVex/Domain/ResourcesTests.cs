using Xunit;

namespace CalsaLia.Tests.ZenreVex.Domain
{
    // The .resx files are built into ZenreVex.Properties.*; a wrong manifest name only shows when
    // a text is read at run time.
    public class ResourcesTests
    {
        [Fact]
        public void TextsLoadFromTheEmbeddedResources()
        {
            Assert.Equal("Flop", global::ZenreVex.Properties.Poker.Flop);
            Assert.Equal("Are you sure?", global::ZenreVex.Properties.Common.AreYouSure);
            Assert.False(string.IsNullOrEmpty(global::ZenreVex.Properties.MainWindow.AreYouSureYouWantCloseApp));
        }
    }
}
