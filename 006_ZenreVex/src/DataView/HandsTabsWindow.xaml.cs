namespace ZenreVex.DataView
{
    using System.Windows;
    using System.Windows.Controls;
    using MaterialDalronexDesign;

    /// <summary>
    /// Interaction logic for HandsTabsWindow.xaml
    /// </summary>
    public partial class HandsTabsWindow : MaterialWindow
    {
    }
}
