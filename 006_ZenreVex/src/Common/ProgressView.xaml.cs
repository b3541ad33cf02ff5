using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	/// <summary>
	/// Логика взаимодействия для ProgressView.xaml
	/// </summary>
	public partial class ProgressView : UserControl
	{
	}
}
