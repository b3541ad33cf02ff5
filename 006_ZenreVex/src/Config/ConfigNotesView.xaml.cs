using ZenreVex.Common;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout: the font sizes and colours of ConfigNotesViewModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigNotesView()
        {
            InitializeComponent();
        }
    }
}
