using System;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The sessions of a player or alias: the cash sessions (SessionsWindowViewModel.CashSessions)
    /// or the tournament sessions (TournamentSessionsViewModel), each with its graph and hands.
    /// </summary>
    public partial class SessionsWindow : MaterialWindow
    {
        public SessionsWindow()
        {
            InitializeComponent();
            var viewModel = new SessionsWindowViewModel();
            DataContext = viewModel;
            Closed += (sender, e) => viewModel.Dispose();
        }
    }
}
