/*
 * Code-behind for a WPF user control; it only loads its XAML content.
 */
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.Database
{
	public partial class PlayersCashFilterView : UserControl
	{
		public PlayersCashFilterView()
		{
			InitializeComponent();
		}

		
	}
}
