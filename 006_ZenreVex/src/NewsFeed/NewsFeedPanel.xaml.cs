using System.Windows.Controls;

namespace ZenreVex.NewsFeed
{
	public partial class NewsFeedPanel : UserControl
	{ }
}
