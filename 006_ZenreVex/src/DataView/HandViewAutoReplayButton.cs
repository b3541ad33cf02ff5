using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for HandViewAutoReplayButton.xaml
	/// </summary>
	public partial class HandViewAutoReplayButton : UserControl
	{
	}
}
