/*
 * Keeps several open trees of one entity type consistent. Each tree-edit handler passes the change
 * to its TreesFilesSyncManager once, then reads paths from the tree that raised the change and
 * applies the change to each other registered tree. Entity deletions, clones and creations come
 * through the event aggregator rather than from a tree, so they are applied to every tree in
 * Trees. A tree joins through Add and leaves when it raises Closed.
 */
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Replays a change made in one open tree onto every other tree in Trees, matching folders by
	/// full path; the folders on disk follow the tree that made the change (TreesFilesSyncManager).
	/// </summary>
	public class TreesSyncManager<T> : ITreeObserver
		where T : MultiEntity
	{
		public List<MultiEntityRootFolder<T>> Trees = new List<MultiEntityRootFolder<T>>();

		/// <summary>
		/// A single instance serves all handlers, so each disk change happens once per edit rather
		/// than once per tree.
		/// </summary>
		private readonly TreesFilesSyncManager<T> filesSync = new TreesFilesSyncManager<T>();

		public TreesSyncManager()
		{
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Subscribe(OnEntityDeleted);
			Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Subscribe(OnEntityCloned);
			Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Subscribe(OnEntityCreted);
		}

		public void Add(MultiEntityRootFolder<T> tree)
		{
			Trees.Add(tree);
			// After a tree closes it is dropped from Trees, and later changes are no longer
			// replayed onto it.
			tree.Closed += OnTreeClosed;
		}

		public void OnTreeClosed(MultiEntityRootFolder<T> tree)
		{
			Trees.Remove(tree);
		}

		private void OnEntityDeleted(T entity)
		{
			foreach (MultiEntityRootFolder<T> rootFolder in Trees)
			{
				IEnumerable<MultiEntityTreeItem<T>> items = rootFolder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().Where(x => x.Entity == entity);
				// ToList copies the matches before any removal, because RemoveItem changes the
				// tree being enumerated. Every item that references the entity is removed, not
				// only the first.
				items.ToList().ForEach(x => x.ParentFolder.RemoveItem(x, true));
			}
		}

		private void OnEntityCloned(MultiEntityClonedEventArgs<T> args)
		{
			foreach (MultiEntityRootFolder<T> rootFolder in Trees)
			{
				MultiEntityTreeItem<T> firstItem = rootFolder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().FirstOrDefault(x => x.Entity == args.Source);
				// The clone goes next to the first item that shows the source entity, or into the
				// root when this tree doesn't show it.
				FolderTreeItem parent = firstItem?.ParentFolder ?? rootFolder;
				parent.AddItem(new MultiEntityTreeItem<T>(args.Clon, parent, parent.UndoRedoManager), true);
			}
		}

		private void OnEntityCreted(T entity)
		{
			foreach (MultiEntityRootFolder<T> rootFolder in Trees)
			{
				// While CreateEntity runs, the item goes into the folder whose full path equals
				// the target folder path, or into the root if there is no such folder. At any
				// other time it goes into the root.
				FolderTreeItem parent = MultiEntityRootFolder<T>.IsExecutingCreateEntity ? rootFolder.GetAllChildren().OfType<FolderTreeItem>().FirstOrDefault(x => x.GetFullPath() == MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath) ?? rootFolder : rootFolder;
				parent.AddItem(new MultiEntityTreeItem<T>(entity, parent, parent.UndoRedoManager), false);
			}
		}

		public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
		{
			if (treeItem == null)
			{
				throw new System.ArgumentNullException(nameof(treeItem));
			}

			if (origin == null)
			{
				throw new System.ArgumentNullException(nameof(origin));
			}

			if (destination == null)
			{
				throw new System.ArgumentNullException(nameof(destination));
			}

			// Files move before any tree is changed.
			filesSync.OnItemMoved(treeItem, origin, destination);

			RootFolder source = TreeHelper.GetRootFolder(treeItem);
			// Paths are read once from the source tree and then looked up in each other tree by
			// string.
			string originPath = origin.GetFullPath();
			string destinationPath = destination.GetFullPath();
			foreach (RootFolder rootFolder in Trees.NotEqual(source))
			{
				FolderTreeItem folder = treeItem as FolderTreeItem;
				if (folder != null)
				{
					if (treeItem.ParentFolder == null)
					{
						throw new System.ArgumentException("treeItem.ParentFolder");
					}

					FolderTreeItem folderTreeItem = rootFolder.FindFolder(destinationPath);
					// The origin folder is found by the origin path plus the folder's name. The
					// index is the folder's position under its new parent in the source tree, so
					// both trees end up in the same order. A tree without the destination path is
					// skipped.
					folderTreeItem?.MoveItem(rootFolder.FindFolder(originPath + @"\" + folder.FolderName), false, false, treeItem.ParentFolder.Children.IndexOf(treeItem));
				}

				MultiEntityTreeItem<T> item = treeItem as MultiEntityTreeItem<T>;
				if (item != null)
				{
					// The match is the item in the origin folder that holds the same entity
					// object. Trees that lack that folder or item are skipped.
					MultiEntityTreeItem<T> multiTreeItem = rootFolder.FindFolder(originPath)?.Children?.OfType<MultiEntityTreeItem<T>>().FirstOrDefault(x => x.Entity == item.Entity);
					if (multiTreeItem != null)
					{
						if (treeItem.ParentFolder == null)
						{
							throw new System.ArgumentException("treeItem.ParentFolder");
						}

						rootFolder.FindFolder(destinationPath)?.MoveItem(multiTreeItem, false, false, treeItem.ParentFolder.Children.IndexOf(treeItem));
					}
				}
			}
		}

		public void OnFolderDeleted(FolderTreeItem folder)
		{
			filesSync.OnFolderDeleted(folder);
			RootFolder source = TreeHelper.GetRootFolder(folder);
			string path = folder.GetFullPath();
			foreach (RootFolder rootFolder in Trees.NotEqual(source))
			{
				FolderTreeItem folderTreeItem = rootFolder.FindFolder(path);
				// The removal goes through the found folder's parent. A tree without that path is
				// left unchanged.
				folderTreeItem?.ParentFolder?.RemoveItem(folderTreeItem, true);
			}
		}

		public void OnFolderCreated(FolderTreeItem folder)
		{
			if (folder == null)
			{
				throw new System.ArgumentNullException(nameof(folder));
			}

			if (folder.ParentFolder == null)
			{
				throw new System.InvalidOperationException("Parent folder can't be null");
			}

			filesSync.OnFolderCreated(folder);

			RootFolder source = TreeHelper.GetRootFolder(folder);
			// The lookup uses the parent's path because the new folder doesn't yet exist in the
			// other trees. Each of those trees gets a new FolderTreeItem that shares its parent's
			// undo manager and observer.
			string path = folder.ParentFolder.GetFullPath();
			foreach (RootFolder rootFolder in Trees.NotEqual(source).NotNull())
			{
				FolderTreeItem folderTreeItem = rootFolder.FindFolder(path);
				folderTreeItem?.AddItem(new FolderTreeItem(folder.FolderName, folderTreeItem, folderTreeItem.UndoRedoManager, folderTreeItem.Observer), true);
			}
		}

		public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
		{
			filesSync.OnFolderRenamed(folder, previousFolderName);
			RootFolder source = TreeHelper.GetRootFolder(folder);
			string folderPath = folder.ParentFolder.GetFullPath();
			foreach (RootFolder rootFolder in Trees.NotEqual(source))
			{
				// The folder to rename is found among the parent's children by its previous name,
				// ignoring case. Only FolderName changes here, because the directory on disk was
				// renamed just before.
				var folderTreeItem = rootFolder.FindFolder(folderPath).GetChildFolders().First(x => string.Equals(x.FolderName, previousFolderName, System.StringComparison.OrdinalIgnoreCase));
				folderTreeItem.FolderName = folder.FolderName;
			}
		}
	}
}
