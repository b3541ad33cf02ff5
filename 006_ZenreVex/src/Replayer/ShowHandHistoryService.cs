using System.Windows;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Shows a hand's history text in a window of its own (the hand history view, here read only).
    /// </summary>
    public class ShowHandHistoryService : IShowHandHistoryService
    {
        public void ShowHandHistory(string hh, bool showOnTop = false)
        {
            new Window
            {
                Title = Properties.Poker.HandHistory,
                SizeToContent = SizeToContent.WidthAndHeight,
                Topmost = showOnTop,
                Content = new HandHistoryDialogView { DataContext = new HandHistoryDialogViewModel { HandHistory = hh } }
            }.Show();
        }
    }
}
