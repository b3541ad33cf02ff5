using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;

namespace ZenreVex.NewsFeed
{
    /// <summary>
    /// The news shown in the main window, read from the address the server gives.
    /// </summary>
    public class NewsFeedViewModel : ObservableObject
    {
        private List<NewsItem> _news = new List<NewsItem>();

        public List<NewsItem> News
        {
            get { return _news; }
            set
            {
                _news = value;
                RaisePropertyChanged(nameof(News));
            }
        }

        /// <summary>
        /// Without a news address nothing is read and the list stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task LoadAsync()
        {
            if (ExternalUrlProvider.NewsFeedUrl == null)
                return;

            News = await HttpHelper.GetJsonAsync<List<NewsItem>>(ExternalUrlProvider.NewsFeedUrl);
        }
    }

    /// <summary>
    /// One piece of news; links in the body are written "[text](address)" (see
    /// NewsFeedBodyConverter). Ids grow, so ConfigNewsFeed.LastViewedNewsId tells which are new.
    /// </summary>
    public class NewsItem
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Body { get; set; }
    }
}
