/*
 * Wraps one entity as a node in a folder tree, copying its name, lock state and pack name into
 * change-notifying properties for binding and keeping the entity's directory in step with the
 * folder it sits under. Selection, drag data, cloning and the edit check all go through the root
 * folder found by TreeHelper.GetRootFolder, so the item must be attached to a tree before those
 * calls. Deleting pushes an undo operation that re-adds and saves the entity, and that undo pushes
 * an operation that deletes it again, so the two methods alternate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
	/// <summary>
	/// An item in a treeview when entities are the basis of the tree (obviously).  Tailored for multientity use.
	/// </summary>
	public class MultiEntityTreeItem<T> : ObservableObject, ITreeItem, ISelectable, IHasParent, IDragSource, ISearchableItem where T : MultiEntity
	{
		private FolderTreeItem _parentFolder;

		[CompareIgnore] // the UndoRedoManager property needs to be ignored; if this is not not ignored then there is an inf recurstion condition.
		private UndoRedoManager UndoRedoManager;

		private T _entity;
		public T Entity
		{
			get { return _entity; }
			set { _entity = value; }
		}

		/// <summary>
		/// Caches whether the root folder edits entities in a separate editor; CanEdit reads it,
		/// and since it is evaluated once, later changes to that root setting are not seen.
		/// </summary>
		Lazy<bool> _canClone;

		public MultiEntityTreeItem(T entity, FolderTreeItem parentFolder, UndoRedoManager undoRedoManager)
		{
			UndoRedoManager = undoRedoManager;
			Entity = entity;
			// These values are copied once; later changes on the entity do not reach the item
			// unless the properties are set again.
			Name = entity.Name;
			IsLocked = entity.IsLocked;
			PackName = entity.PackName;
			ParentFolder = parentFolder;
			_canClone = new Lazy<bool>(CanClone);
			CloneCommand = new RelayCommand(Clone);
			EditCommand = new RelayCommand(Edit, CanEdit);
		}

		public string GetPartialPath()
		{
			return Entity.GetFileName();
		}
		public FolderTreeItem ParentFolder
		{
			get { return _parentFolder; }
			// Setting a folder rewrites the entity's PathDirectory to that folder's full path;
			// setting null keeps the old directory.
			set
			{
				_parentFolder = value;
				if(value != null)
				{
					Entity.PathDirectory = value.GetFullPath();
				}
			}
		}

		bool _selected;

		[CompareIgnore] // selected property is bound to view only
		public bool IsSelected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				RaisePropertyChanged(() => IsSelected);
			}
		}

		string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged(() => Name);
			}
		}

		public string SearchableText
		{
			get { return Name; }
		}

		bool _hitCriteria;
		public bool HitsSearchCriteria
		{
			get { return _hitCriteria; }
			set
			{
				// Notifies only on a real change, unlike Name or IsLocked, which notify on every
				// set.
				if(_hitCriteria != value)
				{
					_hitCriteria = value;
					RaisePropertyChanged(() => HitsSearchCriteria);
				}

			}
		}

		int _fileSearchPriority;
		public int SearchPriority
		{
			get { return _fileSearchPriority; }
			set
			{
				if(_fileSearchPriority != value)
				{
					_fileSearchPriority = value;
					RaisePropertyChanged(() => SearchPriority);
				}
			}
		}

		bool _isLocked;

		public bool IsLocked
		{
			get { return _isLocked; }
			set
			{
				_isLocked = value;
				RaisePropertyChanged(() => IsLocked);
			}
		}

		string _packName;

		public string PackName
		{
			get { return _packName; }
			set
			{
				_packName = value;
				RaisePropertyChanged(() => PackName);
			}
		}

		public object Parent
		{
			get
			{
				return ParentFolder;
			}
			set
			{
				ParentFolder = (FolderTreeItem)value;
			}
		}

		public void Select(bool toSelect = true)
		{
			//first do something with the current object
			IsSelected = toSelect;
			if(toSelect)
			{
				TreeHelper.GetRootFolder(this).Select(this); // we want to select this item first, so that it is the primary selection
			}
			else
			{
				TreeHelper.GetRootFolder(this).Unselect(this);
			}

		}

		public void OnDeleted()
		{
			// The undo entry is pushed before removal, so undoing calls OnDeletedUndo to restore
			// the entity.
			UndoRedoManager.Push<MultiEntityTreeItem<T>>(new UndoRedoOperation<MultiEntityTreeItem<T>>(item => OnDeletedUndo()), this, "");
			Workflow.Get<Repository<T>>().RemoveAndDeleteObject(Entity);
		}

		public ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer)
		{
			if(parentFolder == null)
			{
				throw new ArgumentNullException("parentFolder");
			}
			// The new item wraps the same entity object and shares this item's undo manager.
			return new MultiEntityTreeItem<T>(Entity, parentFolder, UndoRedoManager);
		}

 		public void OnDeletedUndo()
		{
			// put ourselves on the redo stack
			UndoRedoManager.Push<MultiEntityTreeItem<T>>(new UndoRedoOperation<MultiEntityTreeItem<T>>(item => OnDeleted()), this, "");

			// re-add the deleted object and save it.
			Workflow.Get<Repository<T>>().AddObjectIfNotExists(Entity);
			// AddObjectIfNotExists avoids a duplicate if the entity is still in the repository;
			// the entity is then saved again.
			Entity.SaveEntity<T>();
		}

		public List<object> GetDragDatas()
		{
			// The payload has two entries: this item first, then a list of every visible selected
			// item under the root.
			return new List<object>() { this, TreeHelper.GetRootFolder(this).GetAllVisibileSelection().ToList() };
		}
		#region Overrided methods
		public override string ToString()
		{
			// Joins the folder path and file name with a backslash; needs a non-null ParentFolder.
			return ParentFolder.GetFullPath() + @"\" + GetPartialPath();
		}

		#endregion
		#region IDragSource methods

		public object GetDragData()
		{
			return Entity;
		}

		#endregion

		#region Commands

		public ICommand CloneCommand { get; set; }
		public ICommand EditCommand { get; set; }

		/// <summary>
		/// Clone the label and add it to the Repository and the right folders
		/// </summary>
		private void Clone()
		{
			T entityClone = Workflow.Get<Factory<T>>().CloneObject(this.Entity.Name, this.Entity);

			// A null clone from the factory ends the command with no change; otherwise the editor
			// may open before the selection moves.
			if (entityClone != null && TreeHelper.GetRootFolder(this).Cast<MultiEntityRootFolder<T>>().EditEntityInSeparateEditor)
			{
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entityClone);
			}
			if (entityClone != null)
			{
				var root = TreeHelper.GetRootFolder(this).Cast<MultiEntityRootFolder<T>>();
				root.ClearSelection();
				// The root must already hold a tree item for the clone; the selection is cleared
				// so the clone ends up as the only selected item.
				var cloneItem = root.GetTreeItem(entityClone);
				cloneItem.Select();

				root.OnMultiEntityItemCloned(cloneItem);
			}
		}

		/// <summary>
		/// Opens the entity in its editor
		/// </summary>
		private void Edit()
		{
			// Re-checks CanExecute so direct calls also respect the separate-editor setting.
			if(EditCommand.CanExecute(null))
			{
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(Entity);
			}

		}

		private bool CanClone()
		{
			return TreeHelper.GetRootFolder(this).Cast<MultiEntityRootFolder<T>>().EditEntityInSeparateEditor;
		}
		private bool CanEdit()
		{
			return _canClone.Value;
		}

		#endregion
	}
}
