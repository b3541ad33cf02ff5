using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
	public partial class HandsContainerView : UserControl
	{
		/// <summary>
		/// The markup declares no content, so InitializeComponent only wires up the generated
		/// class.
		/// </summary>
		public HandsContainerView()
		{
			InitializeComponent();
		}
	}
}
