using Common;
using ZenreVex;
using ZenreVex.Import;
using ZenreVex.NewsFeed;

namespace CalsaLia
{
    /// <summary>
    /// What the main window shows: the news, the import cards, the subscription panel and
    /// the note about a newer version.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        public NewsFeedViewModel NewsFeed { get; } = new NewsFeedViewModel();

        public ImportViewModel ImportViewModel { get; } = new ImportViewModel();

        public SubscriptionViewModel SubscriptionViewModel { get; } = new SubscriptionViewModel();

        public VersionDialogViewModel VersionDialog { get; } = new VersionDialogViewModel();
    }
}
