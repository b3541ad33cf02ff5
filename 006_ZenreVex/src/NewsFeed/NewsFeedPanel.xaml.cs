using System.Windows.Controls;

namespace ZenreVex.NewsFeed
{
	/// <summary>
	/// The main window's news button: it counts the new news and opens the list (NewsFeedView).
	/// </summary>
	public partial class NewsFeedPanel : UserControl
	{
		public NewsFeedPanel()
		{
			InitializeComponent();
		}
	}
}
