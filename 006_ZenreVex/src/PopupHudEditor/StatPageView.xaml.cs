using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageView : UserControl
    {
        public StatPageView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => UpdateVisibleAreaCenter(sender, null);
        }

        /// <summary>
        /// The centre of the part of the page in view, in the page's own coordinates; the view is
        /// shared by the tabs, so a page shown in it takes the centre too.
        /// </summary>
        private void UpdateVisibleAreaCenter(object sender, ScrollChangedEventArgs e)
        {
            if (DataContext is StatPageViewModel page)
                page.VisibleAreaCenter = new Point(StatPageScrollViewer.HorizontalOffset + StatPageScrollViewer.ViewportWidth / 2,
                    StatPageScrollViewer.VerticalOffset + StatPageScrollViewer.ViewportHeight / 2);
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
