using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageView : UserControl
    {
        public StatPageView()
        {
            InitializeComponent();
        }

    }
}
