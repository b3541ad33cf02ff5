using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;

namespace ZenreVex.Common
{
    /// <summary>
    /// The navigation menu of a window, headed by the window's title: it opens the program's
    /// windows, or brings the one already open to the front.
    /// </summary>
    public class NavigationMenuViewModel : ObservableObject
    {
        public string Title { get; }

        public ICommand OpenMainWindowCommand { get; }

        public ICommand OpenPlayersListCommand { get; }

        public ICommand OpenHudEditorCommand { get; }

        public ICommand OpenPopupEditorCommand { get; }

        public ICommand OpenReportsCommand { get; }

        public ICommand OpenSessionsCommand { get; }

        public ICommand OpenRangeResearchCommand { get; }

        public ICommand OpenSettingsCommand { get; }

        public NavigationMenuViewModel(string title)
        {
            Title = title;
            OpenMainWindowCommand = new RelayCommand(OpenMainWindow);
            OpenPlayersListCommand = new RelayCommand(OpenPlayersList);
            OpenHudEditorCommand = new RelayCommand(OpenHudEditor);
            OpenPopupEditorCommand = new RelayCommand(OpenPopupEditor);
            OpenReportsCommand = new RelayCommand(OpenReports);
            OpenSessionsCommand = new RelayCommand(OpenSessions);
            OpenRangeResearchCommand = new RelayCommand(OpenRangeResearch);
            OpenSettingsCommand = new RelayCommand(OpenSettings);
        }

        /// <summary>
        /// The program's main window (the application's MainWindow), restored and brought to the
        /// front.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenMainWindow()
        {
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow.WindowState == WindowState.Minimized)
                mainWindow.WindowState = WindowState.Normal;
            mainWindow.Activate();
        }

        /// <summary>
        /// The players list is the main window's side panel (the one PlayersListViewModel that
        /// Workflow holds): the window comes to the front with the panel open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenPlayersList()
        {
            OpenMainWindow();
            Workflow.Get<PlayersListViewModel>().IsExpanded = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenHudEditor()
        {
            OpenWindowHelper.OpenWindowOrActivate(x => x.DataContext is HudEditorViewModel,
                () => new EditorWindow(new HudEditorViewModel { NavigationMenu = new NavigationMenuViewModel(Properties.Common.HudEditor) }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenPopupEditor()
        {
            OpenWindowHelper.OpenWindowOrActivate(x => x.DataContext is PopupEditorViewModel,
                () => new EditorWindow(new PopupEditorViewModel { NavigationMenu = new NavigationMenuViewModel(Properties.Common.PopupEditor) }));
        }

        /// <summary>
        /// The reports window makes its own ReportsWindowViewModel, menu included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenReports()
        {
            OpenWindowHelper.OpenWindowOrActivate(() => new ReportsWindow());
        }

        /// <summary>
        /// The sessions window makes its own SessionsWindowViewModel; it gets its menu here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenSessions()
        {
            OpenWindowHelper.OpenWindowOrActivate(() =>
            {
                var window = new SessionsWindow();
                ((SessionsWindowViewModel)window.DataContext).NavigationMenu = new NavigationMenuViewModel(Properties.Common.Sessions);
                return window;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenRangeResearch()
        {
            OpenWindowHelper.OpenWindowOrActivate(() => new RangeResearchWindow());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OpenSettings()
        {
            OpenWindowHelper.OpenWindowOrActivate(() => new ConfigWindow().SetOpenInCenterMouse());
        }
    }
}
