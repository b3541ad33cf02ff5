/*
 * Code-behind for the tournaments player filter view; its constructor only loads the XAML-defined
 * controls.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.Database
{
  /// <summary>
  /// Interaction logic for PlayersTournamentsFilterView.xaml
  /// </summary>
  public partial class PlayersTournamentsFilterView : UserControl
  {
    public PlayersTournamentsFilterView()
    {
      InitializeComponent();
    }
  }
}
