using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.NewsFeed;

namespace CalsaLia
{
    /// <summary>
    /// What the main window shows: its navigation menu, the news, the import screen and its
    /// cards, the players list, the subscription panel and the note about a newer version.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        public NavigationMenuViewModel NavigationMenu { get; } = new NavigationMenuViewModel("CalsaLia");

        public NewsFeedViewModel NewsFeed { get; } = new NewsFeedViewModel();

        public ImportViewModel ImportViewModel { get; } = new ImportViewModel();

        /// <summary>
        /// The one players list of the program, which the navigation menus open (see
        /// NavigationMenuViewModel).
        /// </summary>
        public PlayersListViewModel PlayersList { get; } = Workflow.Get<PlayersListViewModel>();

        public SubscriptionViewModel SubscriptionViewModel { get; } = new SubscriptionViewModel();

        public VersionDialogViewModel VersionDialog { get; } = new VersionDialogViewModel();
    }
}
