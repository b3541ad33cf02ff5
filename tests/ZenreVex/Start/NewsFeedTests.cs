using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ZenreVex;
using ZenreVex.NewsFeed;
using Xunit;

namespace CalsaLia.Tests.Start
{
    public class NewsFeedTests
    {
        [Fact]
        public async Task NewsAreReadFromTheGivenAddressAndNotWithoutOne()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                Task serve = server.GetContextAsync().ContinueWith(t =>
                {
                    byte[] body = Encoding.UTF8.GetBytes("[{\"Id\":7,\"Title\":\"New\",\"Body\":\"See [here](http://example.org)\"}]");
                    t.Result.Response.OutputStream.Write(body, 0, body.Length);
                    t.Result.Response.Close();
                });

                try
                {
                    var feed = new NewsFeedViewModel();
                    ExternalUrlProvider.NewsFeedUrl = null;
                    await feed.LoadAsync();
                    Assert.Empty(feed.News);

                    ExternalUrlProvider.NewsFeedUrl = $"http://127.0.0.1:{port}/news";
                    await feed.LoadAsync();
                    await serve;

                    Assert.Equal(7, Assert.Single(feed.News).Id);
                    Assert.Equal("See [here](http://example.org)", feed.News[0].Body);
                }
                finally
                {
                    ExternalUrlProvider.NewsFeedUrl = null;
                }
            }
        }
    }
}
