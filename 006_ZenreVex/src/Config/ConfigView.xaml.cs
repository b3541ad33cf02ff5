using System.Windows.Controls;
using Common;
using ZenreVex.Config.AutoActions;
using ZenreVex.Config.Language;
using ZenreVex.Config.StatsAppearance;
using ZenreVex.Config.Table;
using ZenreVex.Model;
using ZenreVex.Model.Stats;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigView.xaml
    /// </summary>
    public partial class ConfigView : UserControl
    {
    }
}
