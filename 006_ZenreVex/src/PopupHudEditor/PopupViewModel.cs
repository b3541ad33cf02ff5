/*
 * Wraps a popup model for a WPF editor as a list of stat page tabs, with one selected page, a
 * background colour and a tab placement. SetModel builds child page view models from the model,
 * and GetModel writes the edited state back into a given model. Tab changes go through
 * InsertStatPage and RemoveStatPage, which record each other as their inverse on
 * TabsUndoRedoManager. Page Selected and Unselected events feed SelectedStatPage. IsTabsBottom and
 * IsTabsVertical together keep TabsPlacement in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows; 

using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using Common;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class PopupViewModel : ViewModelBase<Popup>, IParent, IMultipleFiltersContainer, IMassCloneable
	{
        /// <summary>
        /// True only while SetModel runs, so that selecting the first loaded page does not trigger
        /// a garbage collection in the SelectedStatPage setter.
        /// </summary>
        private bool _isSelectedTabChangedWithOtherPopupTab = false;

        public bool IsRootPopup { get; set; } = false;

        public PopupViewModel(Popup model, object parent = null)
            : base(model, false, parent)
        {
            // The manager and the colour picker must exist before SetModel runs, because SetModel
            // writes the loaded colour into BackgroundColorPicker.
            TabsUndoRedoManager = new UndoRedoManager();
            BackgroundColorPicker = new ColorPickerViewModel(model.Background);
            BackgroundColorPicker.SelectedColorChanged += BackgroundColorPickerOnSelectedColorChanged;
            SetupCommands();
            SetModel(model);
        }

        public override  void SetModel(Popup model)
        {
            _isSelectedTabChangedWithOtherPopupTab = true;

            // Each page gets its own UndoRedoManager, separate from TabsUndoRedoManager, which
            // records only tab insertions and removals.
            StatPages = model.StatPages.ToObservableCollection(x => new StatPageViewModel(x, new UndoRedoManager(), this));
            // The loaded pages report their selection as InsertStatPage's pages do.
            StatPages.ForEach(x => { x.Selected += StatPage_Selected; x.Unselected += StatPage_Unselected; });
            
            SelectedStatPage = StatPages.FirstOrDefault();

            Background = model.Background;
            BackgroundColorPicker.SelectedColor = model.Background;
            IsSmallerTabs = model.IsSmallerTabsSize;

            // TabsPlacement is not copied from the model but derived from these two flags. For
            // LeftTop, IsTabsBottom = false first sets TopLeft, then IsTabsVertical = true sets
            // LeftTop. Any value other than BottomLeft or LeftTop ends as TopLeft.
            IsTabsBottom = model.TabsPlacement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = model.TabsPlacement == PopupTabsPlacement.LeftTop;

            _isSelectedTabChangedWithOtherPopupTab = false;
        }

        public override Popup GetModel(Popup model)
        {
            // Fills the caller's model in place and returns that same instance.
            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();
            model.Background = Background;
            model.IsSmallerTabsSize = IsSmallerTabs;
            model.TabsPlacement = TabsPlacement;

            return model;
        }

        public ObservableCollection<StatPageViewModel> StatPages
        {
            get { return _statPages; }
            set
            {
                _statPages = value;
                RaisePropertyChanged(nameof(StatPages));
            }
        }
        private ObservableCollection<StatPageViewModel> _statPages;


        public StatPageViewModel FirstStatPage
        {
            get { return StatPages.FirstOrDefault(); }
        }

        public StatPageViewModel SelectedStatPage
        {
            get { return _selectedStatPage; }
            set
            {
                // Computed before the field changes, so it is true only for a real change made
                // outside SetModel.
                bool isSelected = _selectedStatPage != value && !_isSelectedTabChangedWithOtherPopupTab;
                _selectedStatPage = value; 
                // Keeps the page's own flag in step when the selection is set from here rather
                // than by the page.
                if (value != null && !value.IsSelected)
                    value.IsSelected = true;
                RaisePropertyChanged(nameof(SelectedStatPage));

                if (isSelected)
                {
                    GCHelper.CollectAndLog();
                }
            }
        }
        private StatPageViewModel _selectedStatPage;

        public PopupTabsPlacement TabsPlacement
        {
            get { return _tabsPlacement; }
            set
            {
                _tabsPlacement = value;
                RaisePropertyChanged(nameof(TabsPlacement));
            }
        }
        private PopupTabsPlacement _tabsPlacement;

        public bool IsSmallerTabs
        {
            get { return _isSmallerTabs; }
            set
            {
                _isSmallerTabs = value;
                RaisePropertyChanged(nameof(IsSmallerTabs));
            }
        }
        private bool _isSmallerTabs;

        public string Background
        {
            get { return _background; }
            set
            {
                _background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }
        private string _background;

        public ColorPickerViewModel BackgroundColorPicker
        {
            get { return _backgroundColorPicker; }
            set
            {
                _backgroundColorPicker = value;
                RaisePropertyChanged(nameof(BackgroundColorPicker));
            }
        }
        private ColorPickerViewModel _backgroundColorPicker;

        public bool IsTabsVertical
        {
            get { return _isTabsVertical; }
            set
            {
                // The field is set before touching IsTabsBottom, so the nested setter sees this
                // value and does not reset the placement to TopLeft.
                _isTabsVertical = value;

                // The two flags are mutually exclusive. Setting one to true clears the other, and
                // clearing one while the other is also false falls back to TopLeft.
                if(value)
                    IsTabsBottom = false;
                else if (IsTabsBottom == false)
                    TabsPlacement = PopupTabsPlacement.TopLeft;

                if (value)
                    TabsPlacement = PopupTabsPlacement.LeftTop;

                RaisePropertyChanged(nameof(IsTabsVertical));
            }
        }
        private bool _isTabsVertical;
        public bool IsTabsBottom
        {
            get { return _isTabsBottom; }
            set
            {
                // Example: setting true calls IsTabsVertical = false. That setter sees
                // _isTabsBottom already true and leaves the placement alone, and then BottomLeft
                // is applied here.
                _isTabsBottom = value;

                if (value)
                    IsTabsVertical = false;
                else if (IsTabsVertical == false)
                    TabsPlacement = PopupTabsPlacement.TopLeft;

                if(value)
                    TabsPlacement = PopupTabsPlacement.BottomLeft;

                RaisePropertyChanged(nameof(IsTabsBottom));
            }
        }
        private bool _isTabsBottom;

        public ICommand AddNewTabCommand { get; set; }
        public RelayCommand<StatPageViewModel> RemoveTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> PasteCommand { get; set; }
        public RelayCommand<StatPageViewModel> MassClonePageCommand
        {
            get
            { 
                // A new command is built on each get. It is enabled only for a page that reports
                // at least one filter id.
                return new RelayCommand<StatPageViewModel>(MassClonePageExecute, (sourcePage) =>
                {
                    return sourcePage != null && sourcePage.GetFilterIds().Any();
                });
            }
        }

        public UndoRedoManager TabsUndoRedoManager;
        public ICommand TabsUndoCommand
        {
            get
            {
                return new RelayCommand(() => TabsUndoRedoManager.Undo(), () => TabsUndoRedoManager.HasUndoOperations);
            }
        }
        public ICommand TabsRedoCommand
        {
            get
            {
                return new RelayCommand(() => TabsUndoRedoManager.Redo(), () => TabsUndoRedoManager.HasRedoOperations);
            }
        }

        public RelayCommand<PopupTabsPlacement> SwitchTabsPlacementCommand
        {
            get
            {
                // Disabled when the requested placement is already current.
                return new RelayCommand<PopupTabsPlacement>(SwitchTabsPlacementExecute, (newPlacement) => TabsPlacement != newPlacement);
            }
        }

        private void SetupCommands()
        {
            AddNewTabCommand = new RelayCommand(AddNewTabExecute);
            PasteCommand = new RelayCommand<StatPageViewModel>(PasteCommandExecute , PasteCommandCanExecute);
            RemoveTabCommand = new RelayCommand<StatPageViewModel>(RemoveTabExecute);
        }

        public void SwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            // The flags are then set to match. For TopLeft, both become false and the
            // IsTabsVertical setter writes TopLeft again.
            TabsPlacement = placement;

            IsTabsBottom = placement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = placement == PopupTabsPlacement.LeftTop;
        }

        private bool PasteCommandCanExecute(StatPageViewModel page)
        {
            return Buffer.GetData<StatPageViewModel>() != null;
        }

        private void PasteCommandExecute(StatPageViewModel page)
        {
            StatPageViewModel viewModel;
            // A null page, or one not in the list, makes the pasted copy go to the end. Otherwise
            // it is inserted before that page.
            int index = page != null ? StatPages.IndexOf(page) : StatPages.Count;
            if (index < 0)
                index = StatPages.Count;
            
            // The buffered page is turned into a model and cloned, so the pasted tab shares no
            // view model with the copied one.
            viewModel = new StatPageViewModel(Buffer.GetData<StatPageViewModel>().GetModel().CloneByProto(), new UndoRedoManager(), this);
            InsertStatPage(index, viewModel);
        }
        private void AddNewTabExecute()
        {
            // The transaction groups the insertion with the selection that follows into a single
            // undo step.
            using (new UndoTransaction(TabsUndoRedoManager, "AddNewTab"))
            {
                StatPageViewModel viewModel = new StatPageViewModel(new StatPage() { Title = "New tab" }, new UndoRedoManager(), this);
               
                AddStatPage(viewModel);
                // Selected after insertion, when InsertStatPage has already attached the Selected
                // handler.
                viewModel.IsSelected = true;
            }
        }

        private void RemoveTabExecute(StatPageViewModel page)
        {
            using (new UndoTransaction(TabsUndoRedoManager, "RemoveTab"))
            {
                int index = StatPages.IndexOf(page);

                if (index >= 0)
                {
                    RemoveStatPage(page);

                    // Selects the page that moved into the removed slot, or else the previous one.
                    // With three pages, removing index 2 selects index 1. Removing the only page
                    // selects nothing.
                    if (StatPages.Count > index)
                        StatPages[index].IsSelected = true;
                    else if (index > 0)
                        StatPages[index - 1].IsSelected = true;
                }
            }
        }

        private void MassClonePageExecute(StatPageViewModel parent)
        {
            if (!FeatureAccess.IsEnabled(548))
                return;

            IMassCloneDialogService dialogService = Workflow.Get<IMassCloneDialogService>();

            // Zero ids are dropped and duplicates removed before being offered in the dialog. A
            // null result means no clone is made.
            MassCloneDialogResult dialogResult = dialogService.ShowDialog(parent.GetFilterIds().NotEqual(0).Distinct().ToList());
            if(dialogResult == null)
                return;

            MassCloneHelper massCloneHelper = new MassCloneHelper();

            StatPageViewModel newStatPage = new StatPageViewModel(new StatPage() { Title = parent.Title }, new UndoRedoManager(), this);
            // Marked selected before AddStatPage, so InsertStatPage makes it SelectedStatPage.
            newStatPage.IsSelected = true;

            // One MassCloneHelper is shared by all items of the page during the clone.
            parent.StatPageItems.Select(x => x.MassClone(dialogResult, newStatPage, massCloneHelper)).Cast<StatPageItemViewModel>().ForEach(x =>
            {
                newStatPage.AddItem(x, true);
            });

            AddStatPage(newStatPage);
        }

        public void AddStatPage(StatPageViewModel statPage)
        {
            InsertStatPage(StatPages.Count, statPage);
        }
        public void InsertStatPage(int index, StatPageViewModel statPage)
        {
            // The inverse is pushed before the insertion. Undo removes this same page instance.
            TabsUndoRedoManager.Push(x => x.RemoveStatPage(statPage), this, "InsertStatPage");

            StatPages.Insert(index, statPage);
            statPage.Selected += StatPage_Selected;
            statPage.Unselected += StatPage_Unselected;

            // Lets a page that arrives already selected, as in AddNewTab or MassClone, become the
            // current tab.
            if (statPage.IsSelected)
                SelectedStatPage = statPage;

            statPage.Parent = this;
        }
        public void RemoveStatPage(StatPageViewModel statPage)
        {
            int index = StatPages.IndexOf(statPage);
            // The index is captured before removal, so undo puts the page back at its old
            // position.
            TabsUndoRedoManager.Push(x => x.InsertStatPage(index, statPage), this, "RemoveStatPage");

            StatPages.Remove(statPage);
            statPage.Selected -= StatPage_Selected;
            // SelectedStatPage is not changed here. RemoveTabExecute chooses the next selection.
            statPage.Unselected -= StatPage_Unselected;
        }

        /// <summary>
        /// Returns the margin taken by the tab strip, in left, top, right, bottom order. Top tabs
        /// use 35, or 20 when smaller. Left tabs use 50 on the left. Any other placement uses 50 at
        /// the bottom.
        /// </summary>
        public Thickness GetNonWorkingAreaThickness()
        {
            if (TabsPlacement == PopupTabsPlacement.TopLeft)
            {
                if (IsSmallerTabs)
                    return new Thickness(2, 20, 2, 2);

                return new Thickness(2, 35, 2, 2);
            }

            if (TabsPlacement == PopupTabsPlacement.LeftTop)
                return new Thickness(50, 2, 2, 2);

            return new Thickness(2, 2, 2, 50);

        }

        private void StatPage_Unselected(StatPageViewModel obj)
        {
            // Any page's Unselected clears the selection, whichever page was current.
            SelectedStatPage = null;
        }

        private void StatPage_Selected(StatPageViewModel obj)
        {
            SelectedStatPage = obj;
        }

		public IEnumerable<object> GetChildren()
		{
            return StatPages;
		}

        public IEnumerable<int> GetFilterIds()
        {
            // The ids of all pages are flattened together and may include duplicates and zeros.
            return StatPages.SelectMany(x => x.GetFilterIds());
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        #region IMassCloneable

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // Only the stat pages are cloned. Background and tab settings are those of a fresh
            // Popup.
            PopupViewModel newPopup = new PopupViewModel(new Popup(), parent);

            StatPages.ForEach(x =>
            {
                // Each page is cloned with the new popup as its parent and then added through
                // AddStatPage, so the insertion is recorded on the new popup's tab undo history.
                newPopup.AddStatPage((StatPageViewModel) x.MassClone(dialogResult, newPopup, massCloneHelper));
            });

            return newPopup;
        }
        #endregion
        private void BackgroundColorPickerOnSelectedColorChanged(string value)
        {
            // Copies the colour chosen in the picker into Background, which GetModel then writes
            // to the model.
            Background = value;
        }
    }
}
