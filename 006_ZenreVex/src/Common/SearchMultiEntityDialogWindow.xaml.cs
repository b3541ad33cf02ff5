/*
 * Code-behind for a WPF window whose constructor only loads its XAML through InitializeComponent
 * and adds no logic of its own.
 */
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    ///     Interaction logic for SearchMultiEntityDialogWindow.xaml
    /// </summary>
    public partial class SearchMultiEntityDialogWindow : Window
    {
        public SearchMultiEntityDialogWindow()
        {
            InitializeComponent();
        }

    }
}
