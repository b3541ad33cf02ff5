/*
 * Mirrors edits to a tree of entities and folders onto the file system: it moves, creates, deletes
 * and renames directories, and moves an entity's file when its tree item moves. Each handler
 * builds absolute paths from the tree with TreeHelper.GetAbsolutePath, then calls File, Directory
 * or DirectoryHelper. An entity's PathDirectory is kept in step with the folder that holds its
 * file.
 */
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	public class TreesFilesSyncManager<T> : ITreeObserver
		where T : MultiEntity
	{
		public string RootDirectory;

		public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
		{
			MultiEntityTreeItem<T> multiEntityTreeItem = treeItem as MultiEntityTreeItem<T>;
			string oldFilePath = "";
			if (multiEntityTreeItem != null)
			{
				string previousPathDirectory = multiEntityTreeItem.Entity.PathDirectory;
				multiEntityTreeItem.Entity.PathDirectory = TreeHelper.GetAbsolutePath(destination);
				oldFilePath = TreeHelper.GetAbsolutePath(origin) + @"\" + multiEntityTreeItem.Entity.GetFileName();
				string newFilePath = TreeHelper.GetAbsolutePath(multiEntityTreeItem);
				// The file moves only when the destination has no file of that name. When both
				// files exist, PathDirectory is restored, so the entity keeps pointing at its file
				// in the old folder. When the old file is missing, the new directory is kept.
				if (File.Exists(oldFilePath) && !File.Exists(newFilePath))
				{
					File.Move(oldFilePath, newFilePath);
				}
				else if (File.Exists(oldFilePath))
				{
					multiEntityTreeItem.Entity.PathDirectory = previousPathDirectory;
				}
			}

			FolderTreeItem folder = treeItem as FolderTreeItem;
			if (folder != null)
			{
				OnFolderMoved(folder, origin, destination);
			}
		}

		public void OnFolderMoved(FolderTreeItem folder, FolderTreeItem origin, FolderTreeItem destination)
		{
			string oldFolderPath = TreeHelper.GetAbsolutePath(origin) + @"\" + folder.FolderName;
			string newFolderPath = TreeHelper.GetAbsolutePath(folder);
			Directory.Move(oldFolderPath, newFolderPath);

			// The directory move changes the absolute path of every entity below the folder, so
			// each one recomputes its PathDirectory from its own parent.
			folder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().ForEach(x => x.Entity.PathDirectory = TreeHelper.GetAbsolutePath(x.ParentFolder));
		}

		public void OnFolderDeleted(FolderTreeItem folder)
		{
			string folderPath = TreeHelper.GetAbsolutePath(folder);
			DirectoryHelper.DeleteIfExists(folderPath);
		}

		public void OnFolderCreated(FolderTreeItem folder)
		{
			string folderPath = TreeHelper.GetAbsolutePath(folder);
			DirectoryHelper.CreateIfNotExists(folderPath);
		}

		public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
		{
			// The old path is the parent folder plus the previous name, because the folder item
			// already carries its new name.
			string folderPath = (folder.ParentFolder != null ? TreeHelper.GetAbsolutePath(folder.ParentFolder) : null) + @"\" + previousFolderName;
			string folderNewPath = TreeHelper.GetAbsolutePath(folder);
			Directory.Move(folderPath, folderNewPath);
		}

		private void OnEntityCreted(T entity)
		{
			if (MultiEntityRootFolder<T>.IsExecutingCreateEntity)
			{
				DirectoryHelper.CreateIfNotExists(MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath);
				string fileName = entity.GetFileName();
				string hh2FilePath = PathsProvider.GetAbsoluteDir<T>() + @"\" + fileName;
				if (File.Exists(hh2FilePath))
				{
					File.Move(hh2FilePath, MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath + @"\" + fileName);
					entity.PathDirectory = MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath;
				}
			}
		}
	}
}
