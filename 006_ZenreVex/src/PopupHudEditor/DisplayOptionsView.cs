/*
 * WPF user control whose constructor only loads the content defined in its XAML.
 */
namespace ZenreVex.PopupHudEditor
{
	using System.Windows.Controls;

	public partial class DisplayOptionsView : UserControl
	{
		public DisplayOptionsView()
		{
			InitializeComponent();
		}

	}
}
