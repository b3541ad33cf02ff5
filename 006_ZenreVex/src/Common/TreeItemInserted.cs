/*
 * Declares Prism aggregator events for tree items that are inserted or removed, each carrying the
 * root folder, the item and its index.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
	public class TreeItemInserted : CompositePresentationEvent<TreeItemEventArgs>
	{
	}

	public class TreeItemRemoved : CompositePresentationEvent<TreeItemEventArgs>
	{
	}

	public class TreeItemEventArgs
	{
		public RootFolder RootFolder;
		public ITreeItem Item;
		public int ItemIndex;
	}
}
