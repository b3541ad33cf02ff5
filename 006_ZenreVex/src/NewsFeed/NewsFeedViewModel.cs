using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;

namespace ZenreVex.NewsFeed
{
    /// <summary>
    /// The news shown in the main window, read from the address the server gives. News with an id
    /// above ConfigNewsFeed.LastViewedNewsId are new until the panel is opened.
    /// </summary>
    public class NewsFeedViewModel : ObservableObject
    {
        private List<NewsItem> _news = new List<NewsItem>();
        private bool _isOpened;

        public List<NewsItem> News
        {
            get { return _news; }
            set
            {
                _news = value;
                RaisePropertyChanged(nameof(News));
                RaisePropertyChanged(nameof(NewNewsCount));
            }
        }

        public int NewNewsCount => News.Count(x => x.Id > ConfigNewsFeed.I.LastViewedNewsId);

        /// <summary>
        /// Opening the panel marks every news shown as viewed.
        /// </summary>
        public bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                _isOpened = value;
                if (value && NewNewsCount > 0)
                {
                    ConfigNewsFeed.I.LastViewedNewsId = News.Max(x => x.Id);
                    ConfigNewsFeed.I.Save();
                    RaisePropertyChanged(nameof(NewNewsCount));
                }
                RaisePropertyChanged(nameof(IsOpened));
            }
        }

        /// <summary>
        /// Without a news address nothing is read and the list stays empty; a list that can't be
        /// read is logged and leaves the list as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task LoadAsync()
        {
            if (ExternalUrlProvider.NewsFeedUrl == null)
                return;

            try
            {
                News = await HttpHelper.GetJsonAsync<List<NewsItem>>(ExternalUrlProvider.NewsFeedUrl);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogException("News can't be read from " + ExternalUrlProvider.NewsFeedUrl, e);
            }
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
