using System.Windows;
using System.Windows.Controls;
using MaterialDalronexDesign;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for ReportsWindow.xaml
	/// </summary>
	public partial class ReportsWindow : MaterialWindow
	{
	}
}
