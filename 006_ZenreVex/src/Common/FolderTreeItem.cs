/*
 * A folder node in an undoable tree. It holds its child items, a link to its parent folder, and
 * selection, expansion and edit-mode state, and it exposes paste and rename commands. Structural
 * changes go through InsertItem and RemoveItem, which record their inverse on the shared
 * UndoRedoManager. MoveItem, Receive and paste group those steps in an UndoTransaction. The
 * observer hears about renames made in edit mode, moves and deletions. Traversal methods walk the
 * subtree depth-first: all of it, only expanded parts, search hits, or sorted for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    public partial class FolderTreeItem : ObservableObject, ITreeItem, ISelectable, IHasParent, IExpandable, ISearchableItemsProvider, ISearchableFolder, IDataErrorInfo
    {
        #region Non-serializable members

        /// <summary>
        /// Assigned only by the four-argument constructor. InsertItem and RemoveItem skip undo
        /// recording when it is null; the FolderName setter and MoveItem call it without that
        /// check.
        /// </summary>
        [CompareIgnore]
        public readonly UndoRedoManager UndoRedoManager;

        ObservableCollection<ITreeItem> children;
        public ObservableCollection<ITreeItem> Children
        {
            get { return children; }
            set { children = value; }
        }

        FolderTreeItem parentFolder;
        public FolderTreeItem ParentFolder
        {
            get { return parentFolder; }
            set { parentFolder = value; }
        }

        /// <summary>
        /// Receives OnFolderRenamed, OnItemMoved and OnFolderDeleted calls from this folder.
        /// </summary>
        [CompareIgnore]
        public ITreeObserver Observer { get; set; }
       
        bool isSelected;
        [CompareIgnore]
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged( "IsSelected" );
            }
        }

        public void Select( bool toSelect = true )
        {
            IsSelected = toSelect;
        }

        bool isInEditMode;
        [CompareIgnore]
        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged( "IsInEditMode" );
            }
        }

        string folderName;
        public string FolderName
        {
            get { return folderName; }
            set
            {
                // A rejected name is dropped silently, so the property keeps its old value. The
                // sibling check ignores case, so "Docs" is refused next to "docs".
                if (FolderWithSameNameExists(value)
                    || DirectoryHelper.VerifyFolderName(value) == false)
                    return;

                var oldValue = folderName;
                // False whenever the old or new name is null. The constructor's first assignment
                // (null to "A") therefore pushes no undo entry and raises no rename notification.
                var changed = folderName != null && value != null && value != folderName;
                folderName = value;
                // Only renames made while the folder is in edit mode reach the observer.
                if (changed && IsInEditMode)
                    Observer.OnFolderRenamed(this, oldValue);

                // The undo action assigns the old name back through this same setter, so it is
                // validated again and pushes its own inverse.
                if (changed && oldValue != null)
                    UndoRedoManager.Push<FolderTreeItem>(x => x.FolderName = oldValue, this, "Rename Folder");
                RaisePropertyChanged( "FolderName" );
            }
        }

        bool isExpanded;
        [CompareIgnore]
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                RaisePropertyChanged( "IsExpanded" );
            }
        }

        /// <summary>
        /// The setter casts, so assigning a non-null object that is not a FolderTreeItem throws
        /// InvalidCastException.
        /// </summary>
        public object Parent
        {
            get{ return ParentFolder; }
            set { ParentFolder = (FolderTreeItem) value; }
        }

        /// <summary>
        /// Set from outside. It decides which folders GetAllVisibleSelectionInSearchMode enters.
        /// </summary>
        public bool HasSearchHitedItems
        {
            get { return hasSearchHitedItems; }
            set { hasSearchHitedItems = value; RaisePropertyChanged(nameof(HasSearchHitedItems)); }
        }

        bool hasSearchHitedItems;

        #region Commands

        public ICommand PasteCommand { get; set; }
        public ICommand RenameCommand { get; set; }

        void CreateCommands()
        {
            PasteCommand = new RelayCommand(PasteExecute, PasteCanExecute);
            RenameCommand = new RelayCommand(RenameExecute);
        }

        /// <summary>
        /// Each buffered item is moved to index 0, so pasting [a, b] leaves b before a at the top
        /// of Children. All the moves form one undo transaction.
        /// </summary>
        void PasteExecute()
        {
            using (new UndoTransaction(UndoRedoManager, "FolderTreeItem.PasteExecute"))
            {
                var itemsToMove = Buffer.GetData<List<ITreeItem>>();
                if (itemsToMove == null)
                    return;

                if (itemsToMove.Count == 0)
                    return;

                MoveItems(itemsToMove);
                IsExpanded = true;
            }
        }

        /// <summary>
        /// Refuses a paste from a different tree (different root), items already directly in this
        /// folder, this folder itself, and a folder whose name matches a child folder here,
        /// ignoring case.
        /// </summary>
        bool PasteCanExecute()
        {
            var itemsToPaste = Buffer.GetData<List<ITreeItem>>();
            if (itemsToPaste == null)
                return false;

            if (itemsToPaste.Count == 0)
                return false;

            if (TreeHelper.GetRootFolder(this) != TreeHelper.GetRootFolder(itemsToPaste.First()))
                return false;

            if (itemsToPaste.Any(x => x.ParentFolder == this || x == this
                || (x is FolderTreeItem && GetChildFolders().Any(y => string.Equals(y.FolderName, x.Cast<FolderTreeItem>().FolderName, StringComparison.OrdinalIgnoreCase)))))
                return false;

            return true;
        }

        void RenameExecute()
        {
            IsInEditMode = true;
        }

        #endregion

        #endregion

        #region Functions

        #region MoveItem(s)

        /// <summary>
        /// A null or empty list does nothing. Otherwise every move becomes part of one undo
        /// transaction.
        /// </summary>
        public void MoveItems(List<ITreeItem> items, bool toPushUndo = true, bool toNotifyObserver = true)
        {
            if (items == null || items.Count == 0)
                return;

            using (new UndoTransaction(UndoRedoManager, "MoveItems"))
                foreach (var item in items)
                    MoveItem(item, toPushUndo, toNotifyObserver);
        }

        /// <summary>
        /// Requires item.ParentFolder to be set. The item's old index is read before it is removed,
        /// so undo moves it back to the same position. For example, an item at index 2 of folder X
        /// goes back to X at index 2. The remove and insert steps pass false, so the move records a
        /// single undo entry.
        /// </summary>
        public void MoveItem(ITreeItem item, bool toPushUndo = true, bool toNotifyObserver = true, int insertionIndex = 0)
        {
            var originFolder = item.ParentFolder;
            var insertionIndexBuf = originFolder.Children.IndexOf(item);
            if (toPushUndo)
                UndoRedoManager.Push<FolderTreeItem>( a => originFolder.MoveItem( item, true, true, insertionIndexBuf ), this, "MoveBack to " + originFolder.FolderName);

            item.ParentFolder.RemoveItem(item, false);
            InsertItem(insertionIndex, item, false);
            if (toNotifyObserver)
                Observer.OnItemMoved(item, originFolder, this);
        }

        #endregion

        #region GetFullPath

        public virtual string GetPartialPath()
        {
            return FolderName;
        }

        /// <summary>
        /// A root has a null parent, and concatenating null gives an empty string. A root named
        /// "Root" yields "\Root"; its child "Sub" yields "\Root\Sub".
        /// </summary>
        public virtual string GetFullPath()
        {
            return ParentFolder?.GetFullPath() + @"\" + FolderName;
        }

        #endregion

        #region GetAllChildren

        /// <summary>
        /// Lazy pre-order walk: each child comes before its descendants. Changing Children while
        /// the sequence is being enumerated throws, which is why callers that mutate take a
        /// snapshot first.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllChildren()
        {
            foreach (var child in Children)
            {
                yield return child;

                if (child is FolderTreeItem)
                    foreach (var childchild in child.Cast<FolderTreeItem>().GetAllChildren())
                        yield return childchild;
            }
        }

        #endregion

        #region GetAllVisibileSelection

        /// <summary>
        /// Yields nothing unless this folder is expanded. The folder's own selection is never
        /// yielded; a selected folder appears only through its expanded parent. Each level gives
        /// its selected direct children first, then the results of its child folders.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllVisibileSelection()
        {
            if (IsExpanded)
            {
                foreach (var child in Children.Where(x => x.IsSelected))
                    yield return child;

                foreach (var folder in GetChildFolders())
                    foreach (var child in folder.GetAllVisibileSelection())
                        yield return child;
            }
        }

        #endregion

        #region GetAllVisibleSelectionInSearchMode

        /// <summary>
        /// Entered only for folders flagged with search hits. It yields selected children that are
        /// hits, then selected child folders that have hits, then recurses into every child folder
        /// that has hits.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllVisibleSelectionInSearchMode()
        {
            if (HasSearchHitedItems)
            {
                foreach (var child in Children.OfType<ISearchableItem>().Where(x => x.HitsSearchCriteria).Cast<ITreeItem>().Where(x => x.IsSelected))
                    yield return child;

                foreach (var folder in GetChildFolders().Where(x => x.IsSelected && x.HasSearchHitedItems))
                    yield return folder;

                foreach (var folder in GetChildFolders().Where(x => x.HasSearchHitedItems))
                    foreach (var child in folder.GetAllVisibleSelectionInSearchMode())
                        yield return child;
            }
        }

        #endregion

        #region GetAllVisibleChildrenSorted

        /// <summary>
        /// This folder's own expansion is not checked; only the child folders' expansion decides
        /// how deep it goes. Folders come first, sorted, each followed by its visible subtree, then
        /// the non-folder children, sorted with the same comparer.
        /// </summary>
        public IEnumerable<ITreeItem> GetAllVisibleChildrenSorted()
        {
            var visibleFolders  = GetChildFolders().Cast<ITreeItem>().ToList();
            if (visibleFolders.Count > 0)
            {
                visibleFolders.Sort(new TreeItemsSortComparer());
                foreach (FolderTreeItem folder in visibleFolders)
                {
                    yield return folder;

                    if (folder.IsExpanded)
                        foreach (var child in folder.GetAllVisibleChildrenSorted())
                            yield return child;
                }
            }

            var visibleHands = GetChildrenExceptFolders().ToList();
            if (visibleHands.Count > 0)
            {
                visibleHands.Sort(new TreeItemsSortComparer());
                foreach (var child in visibleHands)
                    yield return child;
            }
        }

        #endregion

        public IEnumerable<ITreeItem> GetChildrenExceptFolders()
        {
            return Children.Where(x => !(x is FolderTreeItem));
        }

        #region InsertItem/AddItem/RemoveItem

        /// <summary>
        /// Appends, because the index is the current count.
        /// </summary>
        public void AddItem(ITreeItem item, bool toPushUndo = true)
        {
            InsertItem(Children.Count, item, toPushUndo);
        }

        /// <summary>
        /// It sets the item's ParentFolder but does not remove the item from a previous folder;
        /// callers such as MoveItem and Receive do that first. The undo entry removes the item
        /// again.
        /// </summary>
        public void InsertItem(int index, ITreeItem item, bool toPushUndo = true)
        {
            if (UndoRedoManager != null && toPushUndo)
                UndoRedoManager.Push<FolderTreeItem>( x => RemoveItem( item, true ), this, "FolderTreeItem.RemoveItem");
            item.ParentFolder = this;
            Children.Insert(index, item);
        }

        public void RemoveItemIfExists(ITreeItem item, bool toPushUndo)
        {
            if (Children.Contains(item))
                RemoveItem(item, toPushUndo);
        }

        /// <summary>
        /// Returns false and records nothing if the item is not a direct child. The index is
        /// captured first so undo reinserts the item where it was. item.ParentFolder is left
        /// unchanged.
        /// </summary>
        public bool RemoveItem(ITreeItem item, bool toPushUndo = true)
        {
            var index = Children.IndexOf(item);
            if (index < 0)
                return false;

            if (UndoRedoManager != null && toPushUndo)
                UndoRedoManager.Push<FolderTreeItem>( x => InsertItem( index, item, true ), this, "FolderTreeItem.AddItem");

            Children.Remove(item);
            return true;
        }

        #endregion

        #region ApplyFunctionToItems

        /// <summary>
        /// Clears selection on every descendant but not on this folder.
        /// </summary>
        public void UnselectAll()
        {
            GetAllChildren().ForEach(x => x.Select(false));
        }

        #endregion

        #region GetAllSelectedChildren

        public IEnumerable<ITreeItem> GetAllSelectedChildren()
        {
            return GetAllChildren().Where(x => x.IsSelected);
        }

        #endregion

        public bool Contains(ITreeItem item, bool toIncludeSubFolders = true)
        {
            return Contains( x => x == item, toIncludeSubFolders );
        }

        /// <summary>
        /// Checks direct children first. Recursive calls use the default and search the full depth,
        /// so the flag limits only the first level.
        /// </summary>
        public bool Contains(Func<ITreeItem, bool> predicate, bool toIncludeSubFolders = true)
        {
            return Children.Any( predicate ) || (toIncludeSubFolders && GetChildFolders().Any( x => x.Contains( predicate ) ));
        }

        public ITreeItem GetTreeItem(Func<ITreeItem, bool> predicate)
        {
            return GetAllChildren().FirstOrDefault( predicate );
        }

        #region GetChildFolders

        public IEnumerable<FolderTreeItem> GetChildFolders()
        {
            return Children.OfType<FolderTreeItem>();
        }

        #endregion

        #region Receive

        #region Single

        /// <summary>
        /// A folder is accepted if it is not this folder, not already a direct child, and no child
        /// folder has the same name, ignoring case. Any other item only needs not to be a direct
        /// child already.
        /// </summary>
        public bool CanReceive(ITreeItem item)
        {
            if (item is FolderTreeItem)
            {
                if (item == this)
                    return false;

                if (Contains(item, false))
                    return false;

                if (GetChildFolders().All(y => !string.Equals(y.FolderName, item.Cast<FolderTreeItem>().FolderName, StringComparison.OrdinalIgnoreCase)))
                    return true;

                return false;
            }

            return !Contains(item, false);
        }

        /// <summary>
        /// The item goes to the end of Children. Both the removal and the add push undo entries,
        /// and they are grouped into one transaction.
        /// </summary>
        public void Receive(ITreeItem item)
        {
            using (new UndoTransaction(UndoRedoManager, "ReceiveItem"))
            {
                item.ParentFolder.RemoveItem(item);
                AddItem(item);
            }
        }

        #endregion

        #region List

        /// <summary>
        /// Every item must pass the single-item check, and the set must pass CanMoveItems.
        /// </summary>
        public bool CanReceive(List<ITreeItem> items)
        {
            return items.All(CanReceive) && CanMoveItems(items);
        }

        public void Receive(List<ITreeItem> items)
        {
            using (new UndoTransaction(UndoRedoManager, "ReceiveTreeItems"))
                items.ForEach(Receive);
        }

        #endregion

        /// <summary>
        /// An empty list is rejected. A list is also rejected when a listed folder's subtree
        /// contains another item from the same list yielded by NotEqual, such as a folder and its
        /// own subfolder together.
        /// </summary>
        public static bool CanMoveItems(List<ITreeItem> items)
        {
            if (items.Count == 0)
                return false;

            foreach (FolderTreeItem folder in items.OfType<FolderTreeItem>())
                foreach (ITreeItem child in items.NotEqual(folder))
                    if (folder.Contains(child))
                        return false;

            return true;
        }

        #endregion
        
        #region Search

        /// <summary>
        /// Recursive: includes searchable items at every depth. The two methods below look only at
        /// direct children.
        /// </summary>
        public IEnumerable<ISearchableItem> GetSearchableItems()
        {
            return GetAllChildren().OfType<ISearchableItem>();
        }

        public IEnumerable<ISearchableFolder> GetChildSearhableFolders()
        {
            return Children.OfType<ISearchableFolder>();
        }
        public IEnumerable<ISearchableItem> GetChildSearchableItems()
        {
            return Children.OfType<ISearchableItem>();
        }

        #endregion

        /// <summary>
        /// Always false for a root folder. The folder itself is excluded, so keeping its current
        /// name never counts as a clash.
        /// </summary>
        bool FolderWithSameNameExists(string folderName)
        {
            return ParentFolder != null && ParentFolder.GetChildFolders().Any( x => x != this && string.Equals( x.FolderName, folderName, StringComparison.OrdinalIgnoreCase ) );
        }

        #region Implementation of IDataErrorInfo

        /// <summary>
        /// Validates only FolderName, and only when there is a parent. It returns the localized
        /// message when a sibling folder has the same name, ignoring case.
        /// </summary>
        [CompareIgnore]
        public string this[string columnName]
        {
            get
            {
                if (ParentFolder != null)
                {
                    if (columnName == nameof(FolderName))
                        if (FolderWithSameNameExists(FolderName))
                            return Properties.Common.FolderWithSameNameExists;
                }
                return null;
            }
        }

        public string Error => string.Empty;

        #endregion

        /// <summary>
        /// Drag data comes from the whole tree's visible selection (starting at the root), not only
        /// this folder's subtree.
        /// </summary>
        public virtual object GetDragData()
        {
            return TreeHelper.GetRootFolder( this ).GetAllVisibileSelection().ToList();
        }

        public override string ToString()
        {
            return GetFullPath();
        }

        /// <summary>
        /// Compares full paths with exact, case-sensitive string equality. The search is
        /// depth-first and returns the first match, or null.
        /// </summary>
        public FolderTreeItem FindFolder(string folderFullPath)
        {
            if (GetFullPath() == folderFullPath)
                return this;


            foreach (var folder in GetChildFolders())
            {
                var foundFile = folder.FindFolder(folderFullPath);
                if (foundFile != null)
                    return foundFile;
            }

            return null;
        }

        /// <summary>
        /// Descendants are notified before this folder reports its own deletion. The ToList
        /// snapshot keeps the loop working if those calls change Children.
        /// </summary>
        public void OnDeleted()
        {
            Children.ToList().ForEach(x => x.OnDeleted());
            Observer.OnFolderDeleted(this);
        }

        #endregion

        #region Constructors

        public FolderTreeItem()
        {
            CreateCommands();
        }

        /// <summary>
        /// FolderName is assigned last because its setter uses ParentFolder for the duplicate
        /// check. If the name fails validation, the name stays null.
        /// </summary>
        public FolderTreeItem(string folderName, FolderTreeItem parentFolder, UndoRedoManager undoRedoManager, ITreeObserver observer) : this()
        {
            Children = new ObservableCollection<ITreeItem>();
            ParentFolder = parentFolder;
            UndoRedoManager = undoRedoManager;
            Observer = observer;
            FolderName = folderName;
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Copies the whole subtree with undo recording turned off. The clone's ParentFolder is
        /// set, but the clone is not added to parentFolder's Children. A null parent throws, so a
        /// folder cannot be cloned as a root.
        /// </summary>
        public ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer)
        {
            if (parentFolder == null)
                throw new ArgumentNullException(nameof(parentFolder));

            var clonedFolder = new FolderTreeItem(FolderName, parentFolder, undoRedoManager, observer);
            Children.ForEach(x => clonedFolder.AddItem(x.Clone(undoRedoManager, clonedFolder, observer), false));

            return clonedFolder;
        }

        #endregion
    }
}
