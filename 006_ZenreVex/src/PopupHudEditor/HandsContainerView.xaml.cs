/*
 * Code-behind that only loads the hands container's XAML markup.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
	public partial class HandsContainerView : UserControl
	{
		public HandsContainerView()
		{
			InitializeComponent();
		}
	}
}
