using System.Collections.Generic;
using System.Threading.Tasks;
using ClientServerCommon;
using ZenreVex;
using ZenreVex.NewsFeed;
using Xunit;

namespace CalsaLia.Tests.Start
{
    /// <summary>
    /// The news and installer addresses of the version answer (the licence-server stand-in gives
    /// its own), and the main window's news read from there.
    /// </summary>
    public class NewsFeedTests : StandInTests
    {
        public override void Dispose()
        {
            ExternalUrlProvider.NewsFeedUrl = null;
            ExternalUrlProvider.UpdateUrl = null;
            base.Dispose();
        }

        [Fact]
        public async Task TheNewsListLoadsFromTheAddressOfTheVersionAnswer()
        {
            using (var server = new LicenseServer.Server(0))
            {
                server.Start();
                ExternalUrlProvider.ReadLinksFromVersionInfo(Connect(server).Request(new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString }));

                Assert.Equal(server.WebAddress + "news.json", ExternalUrlProvider.NewsFeedUrl);
                Assert.Equal(server.WebAddress + "CalsaLiaSetup.exe", ExternalUrlProvider.UpdateUrl);
                // With an installer address the main window's update button can work.
                Assert.True(new VersionDialogViewModel().UpdateCommand.CanExecute(null));

                var feed = new NewsFeedViewModel();
                await feed.LoadAsync();

                // The list is news.json beside the stand-in.
                NewsItem news = Assert.Single(feed.News);
                Assert.Equal(1, news.Id);
                Assert.Contains("news.json", news.Body);
            }
        }

        [Fact]
        public async Task NewsAreNewUntilThePanelIsOpened()
        {
            var feed = new NewsFeedViewModel
            {
                News = { new NewsItem { Id = 3 }, new NewsItem { Id = 5 } }
            };
            Assert.Equal(2, feed.NewNewsCount);

            feed.IsOpened = true;

            Assert.Equal(0, feed.NewNewsCount);
            Assert.Equal(5, new ConfigNewsFeed().Load().LastViewedNewsId);
            feed.News = new List<NewsItem> { new NewsItem { Id = 5 }, new NewsItem { Id = 6 } };
            Assert.Equal(1, feed.NewNewsCount);

            // A news server that no longer runs leaves the list as it was.
            using (var server = new LicenseServer.Server(0))
            {
                server.Start();
                ExternalUrlProvider.NewsFeedUrl = server.WebAddress + "news.json";
            }
            await feed.LoadAsync();
            Assert.Equal(2, feed.News.Count);
        }
    }
}
