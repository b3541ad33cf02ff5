using System.Windows.Controls;

namespace ZenreVex.Common
{


	/// <summary>
	/// Логика взаимодействия для ColorRangesView.xaml
	/// </summary>
	public partial class ColorRangesView : UserControl
	{
		#region Constructors

		#endregion
	}
}
