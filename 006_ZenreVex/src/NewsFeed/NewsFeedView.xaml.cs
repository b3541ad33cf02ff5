using System.Windows.Controls;

namespace ZenreVex.NewsFeed
{
	/// <summary>
	/// The list of news (NewsFeedViewModel.News), each a title and its body with its links.
	/// </summary>
	public partial class NewsFeedView : UserControl
	{
		public NewsFeedView()
		{
			InitializeComponent();
		}
	}
}
