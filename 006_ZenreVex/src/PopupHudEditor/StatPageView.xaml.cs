using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageView : UserControl
    {
        public StatPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A press on the page itself, not on one of its items, is a click on empty space.
        /// </summary>
        private void Canvas_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource == sender)
                (DataContext as StatPageViewModel)?.OnEmptySpaceClick();
        }

        /// <summary>
        /// The page's menu acts where it was opened, in the page's own coordinates.
        /// </summary>
        private void Canvas_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (DataContext is StatPageViewModel page)
                page.ContextMenuOpenPoint = Mouse.GetPosition((Canvas)sender);
        }
    }
}
