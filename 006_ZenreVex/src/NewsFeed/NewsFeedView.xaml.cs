using System.Windows.Controls;

namespace ZenreVex.NewsFeed
{
	public partial class NewsFeedView : UserControl
	{ }
}
