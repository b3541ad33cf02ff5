using Common;
using ZenreVex;
using ZenreVex.Import;
using ZenreVex.NewsFeed;

namespace CalsaLia
{
    /// <summary>
    /// What the main window shows: the news, the import cards and the subscription panel.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        public NewsFeedViewModel NewsFeed { get; } = new NewsFeedViewModel();

        public ImportViewModel ImportViewModel { get; } = new ImportViewModel();

        public SubscriptionViewModel SubscriptionViewModel { get; } = new SubscriptionViewModel();
    }
}
