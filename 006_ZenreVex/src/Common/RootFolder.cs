/*
 * Holds the selection and the selection commands for a whole folder tree. Clicks come in through
 * OnSelectionInitiated, which calls Select, Unselect and ClearSelection to keep selectedElements
 * and each item's IsSelected flag in step; Select also moves SelectedItem, which raises
 * SelectedItemChanged. The delete, cut and create-folder commands act on that selection, and
 * delete and create-folder wrap their changes in an UndoTransaction on the shared UndoRedoManager.
 * InitCommands must run after UndoRedoManager is assigned, and the cut command reads SearchBox, so
 * SearchBox must be set before that command is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Common
{
    public class RootFolder : FolderTreeItem, IParentWindowClosingObserver, ISelectionScope, IUndoRedoScope
    {
        private UndoRedoManager undoRedoManager;
        private ITreeObserver observer;
        private Action<object> selectedItemChanged;
        private object selectedItem;
        private SearchBoxViewModel searchBox;
        private ICommand cutSelectionCommand;
        private RelayCommand<FolderTreeItem> createFolderCommand;
        private ICommand deleteSelectionCommand;
        private ICommand undoCommand;
        private ICommand redoCommand;
        /// <summary>
        /// Items that Select has flagged; ClearSelection walks this list to reset their IsSelected
        /// flags.
        /// </summary>
        private List<ITreeItem> selectedElements = new List<ITreeItem>();
        /// <summary>
        /// Anchor for shift-click ranges, set only by a plain click, so a shift-click before any
        /// plain click is handled as a plain click.
        /// </summary>
        private ITreeItem selectedViewModelClose;

        /// <summary>
        /// A root with its own undo history, telling its changes to the observer.
        /// </summary>
        protected RootFolder(string folderName, UndoRedoManager undoRedoManager, ITreeObserver observer) : base(folderName, null, undoRedoManager, observer)
        {
            UndoRedoManager = undoRedoManager;
            Observer = observer;
        }

        [CompareIgnore]
        public UndoRedoManager UndoRedoManager
        {
            get { return undoRedoManager; }
            set { undoRedoManager = value; }
        }

        [CompareIgnore]
        public ITreeObserver Observer
        {
            get { return observer; }
            set { observer = value; }
        }
        public event Action<object> SelectedItemChanged
        {
            add { selectedItemChanged += value; }
            remove { selectedItemChanged -= value; }
        }

        [CompareIgnore]
        public FolderTreeItem SelectedFolder
        {
            // Returns SelectedItem when it is a folder; otherwise casts it to a tree item and
            // returns its ParentFolder, or null when the cast gives null.
            get
            {
                FolderTreeItem result = SelectedItem as FolderTreeItem;
                if (result == null)
                {
                    var treeItem = SelectedItem.Cast<ITreeItem>();
                    if (treeItem == null)
                        return null;
                    result = treeItem.ParentFolder;
                }

                return result;
            }
        }

        [CompareIgnore]
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // The event fires only on a real change, but PropertyChanged is raised on every
                // set, even when the value is unchanged.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    selectedItemChanged?.Invoke(value);
                }
                RaisePropertyChanged("SelectedItem");
            }
        }

        public SearchBoxViewModel SearchBox
        {
            get { return searchBox; }
            set
            {
                searchBox = value;
                RaisePropertyChanged("SearchBox");
            }
        }

        public override string GetFullPath()
        {
            // The root has no parent, so its full path is the root directory plus its name, and
            // its partial path is the same string.
            return Directories.Root + FolderName;
        }

        public override string GetPartialPath()
        {
            return GetFullPath();
        }

        public ICommand CutSelectionCommand
        {
            get { return cutSelectionCommand; }
            set { cutSelectionCommand = value; }
        }

        public RelayCommand<FolderTreeItem> CreateFolderCommand
        {
            get { return createFolderCommand; }
            set { createFolderCommand = value; }
        }

        public ICommand DeleteSelectionCommand
        {
            get { return deleteSelectionCommand; }
            set { deleteSelectionCommand = value; }
        }

        public ICommand UndoCommand
        {
            get { return undoCommand; }
            set { undoCommand = value; }
        }

        public ICommand RedoCommand
        {
            get { return redoCommand; }
            set { redoCommand = value; }
        }

        public void InitCommands()
        {
            DeleteSelectionCommand = new RelayCommand(DeleteSelectionExecute);
            // The Undo and Redo method groups bind to the manager instance present at this call,
            // so assigning a new UndoRedoManager later does not rebind these two commands.
            UndoCommand = new RelayCommand(UndoRedoManager.Undo, UndoRedoManager_CanUndo);
            RedoCommand = new RelayCommand(UndoRedoManager.Redo, UndoRedoManager_CanRedo);
            CutSelectionCommand = new RelayCommand(cutSelectionExecute, canCutSelectionExecute);
            CreateFolderCommand = new RelayCommand<FolderTreeItem>(createFolderExecute);
        }

        public virtual void DeleteSelectionExecute()
        {
            using (new UndoTransaction(UndoRedoManager, "DeleteSelectionExecute"))
            {
                // ToList takes the whole selection before anything is removed, so the removals
                // cannot change the sequence being looped over; each item gets OnDeleted while it
                // is still attached to its ParentFolder.
                GetAllVisibileSelection().ToList().ForEach(x =>
                {
                    x.OnDeleted();
                    x.ParentFolder.RemoveItem(x, true);
                });
            }
        }

        private void createFolderExecute(FolderTreeItem folder)
        {
            using (new UndoTransaction(UndoRedoManager, "CreateFolderExecute"))
            {
                // With no folder given, the selected folder is used, or the root itself when
                // nothing is selected; the name starts from "new folder" and is made unique
                // against the sibling folder names.
                if (folder == null)
                    folder = SelectedFolder ?? this;
                var newFolder = new FolderTreeItem(UniqueNameHelper.CreateNewName("new folder", folder.GetChildFolders().Select(x=>x.FolderName).ToList()), folder, UndoRedoManager, Observer);
                folder.AddItem(newFolder, true);
                Observer.OnFolderCreated(newFolder);
                // The parent is expanded and the new folder is put into edit mode inside the same
                // transaction.
                folder.IsExpanded = true;
                newFolder.IsInEditMode = true;
            }
        }

        private bool canCutSelectionExecute()
        {
            // In search mode the selection is taken from the search results instead of the normal
            // visible tree.
            return
                FolderTreeItem.CanMoveItems(
                    SearchBox.IsSearching
                        ? GetAllVisibleSelectionInSearchMode().ToList()
                        : GetAllVisibileSelection().ToList());
        }

        private void cutSelectionExecute()
        {
            // Cut only stores the selection in Buffer; nothing is removed from the tree here.
            Buffer.SetData(SearchBox.IsSearching
                               ? GetAllVisibleSelectionInSearchMode().ToList()
                               : GetAllVisibileSelection().ToList());
        }

        public override object GetDragData()
        {
            // The root supplies no drag data.
            return null;
        }

        public void OnSelectionInitiated(SelectionInitiatedArgs e)
        {
            var pressed = e.Source.Cast<ITreeItem>();
            // Ctrl toggles the pressed item and leaves the anchor unchanged.
            if (e.IsControlPressed)
            {
                if (pressed.IsSelected)
                    Unselect(pressed);
                else
                    Select(pressed);
            }
            else if (e.IsShiftPressed && selectedViewModelClose != null)
            {
                // Shift walks the visible items in sorted order and selects from whichever of the
                // anchor or the pressed item comes first until both have been seen. For example,
                // with the anchor at position 5 and a click at position 2, positions 2 through 5
                // are selected. Earlier selections are kept, and if either item is not in the
                // list, selection runs to the end.
                bool start = false, end = false;
                foreach (var viewModel in GetAllVisibleChildrenSorted())
                {
                    if (viewModel == selectedViewModelClose)
                        start = true;
                    if (viewModel == pressed)
                        end = true;
                    if (start || end)
                        Select(viewModel);
                    if (start && end)
                        break;
                }
            }
            else
            {
                // A right-click on an already selected item returns early and keeps the current
                // multi-selection.
                if (e.IsRightButtonPressed && pressed.IsSelected)
                    return;
                ClearSelection();
                selectedViewModelClose = pressed;
                Select(pressed);
            }
        }

        public void Select(ITreeItem item)
        {
            // AddIfNotContains keeps the list free of duplicates, and SelectedItem always follows
            // the item selected most recently.
            selectedElements.AddIfNotContains(item);
            item.IsSelected = true;
            SelectedItem = item;
        }

        public void Unselect(ITreeItem item)
        {
            // SelectedItem is left unchanged, so it can still refer to the item just unselected.
            selectedElements.RemoveIfExists(item);
            item.IsSelected = false;
        }

        public void ClearSelection()
        {
            // Only the flags and the list are reset; SelectedItem and the shift anchor stay as
            // they were.
            selectedElements.ForEach(x => x.IsSelected = false);
            selectedElements.Clear();
        }

        /// <summary>
        /// Empty virtual hook for subclasses to override.
        /// </summary>
        public virtual void OnParentWindowClosing()
        {
        }

        private bool UndoRedoManager_CanUndo()
        {
            // These checks give the Undo and Redo commands their can-execute state.
            return UndoRedoManager.HasUndoOperations;
        }

        private bool UndoRedoManager_CanRedo()
        {
            return UndoRedoManager.HasRedoOperations;
        }
        
    }
}
